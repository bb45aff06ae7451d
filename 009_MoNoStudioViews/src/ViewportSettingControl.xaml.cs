/*
 * Viewport settings panel whose two converters read the background color picker's current
 * selection. They are added as resources before InitializeComponent, so the XAML can look them up
 * by key.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using MoNo.Wpf;


namespace MoNo.Studio.Views
{
    /// <summary>
    /// ViewportSettingControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ViewportSettingControl : UserControl
    {
        public ViewportSettingControl()
        {
            // The lambdas read backColor at conversion time, because that field is only assigned
            // by InitializeComponent.
            var opt2col = new OptionToValueConverter<Color>(() => this.backColor.SelectedColor);
            var opt2bool = new OptionToBoolConverter<Color>(() => this.backColor.SelectedColor);
            this.Resources.Add("opt2col", opt2col);
            this.Resources.Add("opt2bool", opt2bool);

            InitializeComponent();
        }
    }
}
