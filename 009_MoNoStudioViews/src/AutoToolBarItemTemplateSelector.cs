/*
 * Chooses a toolbar item template from the item's runtime type. Command menus get the button
 * template, toggle menus the toggle template, and anything else, folder menus and null included,
 * the separator template.
 */
using System.Windows;
using System.Windows.Controls;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// Required. DataTemplateSelectorの継承
    /// </summary>
    public class AutoToolBarItemTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public System.Windows.DataTemplate CommandButtonTemplate { get; set; }
        public System.Windows.DataTemplate ToggleButtonTemplate { get; set; }
        public System.Windows.DataTemplate SeparatorTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is MenuItem.CommandMenu) return CommandButtonTemplate;
            if (item is MenuItem.ToggleMenu) return ToggleButtonTemplate;
            else return SeparatorTemplate;
        }
    }
}
