/*
 * Window editing a VmViewportSetting through data binding and centred on its owner; its button
 * only closes it, without setting a DialogResult.
 */
using System.Windows;
using System.Windows.Controls;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// ViewportSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ViewportSettingDialog : Window
    {
        public ViewportSettingDialog(VmViewportSetting setting)
        {
            InitializeComponent();
            this.DataContext = setting;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
