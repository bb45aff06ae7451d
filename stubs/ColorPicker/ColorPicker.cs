// Stand-in for the WPF colour picker that MoNo.Studio.Views' viewport settings use (`backColor`),
// which no package registry serves. It holds only what MoNo.Studio.Views calls: a control with a
// two-way SelectedColor. It shows the colour as its background and, when clicked, lets the user
// choose another with the Windows colour dialog.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ColorPickers
{
    public class ColorPicker : Button
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
                new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((ColorPicker)d).Background = new SolidColorBrush((Color)e.NewValue)));

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ColorPicker()
        {
            Background = new SolidColorBrush(SelectedColor);
            MinWidth = 40;
        }

        protected override void OnClick()
        {
            base.OnClick();
            var c = SelectedColor;
            using (var dialog = new System.Windows.Forms.ColorDialog { FullOpen = true, Color = System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B) })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    SelectedColor = Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
            }
        }
    }
}
