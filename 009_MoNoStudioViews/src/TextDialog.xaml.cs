/*
 * Window showing a VmTextDialog through data binding, centred on its owner; its button closes it
 * without setting DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using MoNo.Studio.Views;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// TextDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class TextDialog : Window
    {
        public TextDialog(VmTextDialog vm)
        {
            InitializeComponent();
            this.DataContext = vm;
            // CenterOwner only takes effect if the caller sets Owner before showing the window.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
