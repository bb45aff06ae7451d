/*
 * Lets the user edit a Material held as the DataContext, with an easy-edit mode that reduces the
 * material to one color and one specular strength. Switching IsEasyEdit on seeds both values from
 * the material's diffuse color and specular brightness, then writes them back. After that, any
 * change to either value rewrites ambient, diffuse, specular and emission together through
 * ApplyEasyEditToMaterial.
 */
using MoNo;
using MoNo.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MoNo.Studio.Views
{
  using self = MoNo.Studio.Views.MaterialPropertyPanel;

  public partial class MaterialPropertyPanel : UserControl
  {
    public static readonly DependencyProperty IsEasyEditProperty =
      PropertyHelper<self>.Register(o => o.IsEasyEdit, false, (self, e) =>
        {
          var mat = self.DataContext as Material;
          // Only a change to true seeds the values; switching it off leaves the material as it is.
          if (mat != null && e.HasNewValue && e.NewValue)
          {
            self.EasyEditColor = mat.Diffuse;
            self.EasyEditSpecularStrength = HSBColor.FromColor3f(Api.ToColor4f(mat.Specular).ToColor3f()).Brightness;
            self.ApplyEasyEditToMaterial();
          }
        }
      );

    /// <summary>
    /// Does nothing when the DataContext is not a Material, so the value callbacks may fire before
    /// a material is bound.
    /// </summary>
    private void ApplyEasyEditToMaterial()
    {
      var mat = this.DataContext as Material;
      if (mat != null)
      {
        // Strength maps to a grey level: 0.5 gives (byte)127.5 = 127, so specular becomes
        // RGB(127,127,127).
        var y = (byte)(255 * EasyEditSpecularStrength);
        mat.Ambient = EasyEditColor;
        mat.Diffuse = EasyEditColor;
        mat.Specular = Color.FromRgb(y, y, y);
        mat.Emission = Colors.Black;
      }
    }

    public static readonly DependencyProperty EasyEditColorProperty =
      PropertyHelper<self>.Register(o => o.EasyEditColor, Colors.Gray, (self, e) => self.ApplyEasyEditToMaterial());

    public static readonly DependencyProperty EasyEditSpecularStrengthProperty =
      PropertyHelper<self>.Register(o => o.EasyEditSpecularStrength, 0.5, (self, e) => self.ApplyEasyEditToMaterial());

    public bool IsEasyEdit
    {
      get { return (bool)this.GetValue(IsEasyEditProperty); }
      set { this.SetValue(IsEasyEditProperty, value); }
    }

    public Color EasyEditColor
    {
      get { return (Color)this.GetValue(EasyEditColorProperty); }
      set { this.SetValue(EasyEditColorProperty, value); }
    }

    public double EasyEditSpecularStrength
    {
      get { return (double)this.GetValue(EasyEditSpecularStrengthProperty); }
      set { this.SetValue(EasyEditSpecularStrengthProperty, value); }
    }

    public MaterialPropertyPanel()
    {
      InitializeComponent();
    }
  }
}
