/*
 * Pushes a combo box's selection straight into the object and property that its SelectedItem
 * binding resolves to, using reflection, but only while the combo counts as enabled. When
 * IsEnabled is bound, the enabled state comes from the bound source value; otherwise it comes from
 * the control itself. GetBindingSourceProperty finds the resolved source and property, and the
 * nested Property class wraps that pair for reading and writing.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MoNo.Studio.Views
{
    static class ComboBoxSelectedItemBinding
    {
        public static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var combo = (ComboBox)sender;
            var src = GetBindingSourceProperty(combo, Selector.SelectedItemProperty);
            // Nothing is written when SelectedItem is unbound, when its source is unresolved or
            // has no public property of that name, or when the combo is disabled.
            if (src is object && GetIsEnabled(combo))
            {
                src.Value = combo.SelectedItem;
            }
        }

        private static bool GetIsEnabled(ComboBox combo)
        {
            if (combo.GetBindingExpression(UIElement.IsEnabledProperty) is null)
            {
                return combo.IsEnabled;
            }
            var value = GetBindingSourceValue(combo, UIElement.IsEnabledProperty);
            // A bound source value that is null or not a bool counts as disabled.
            return (value is bool && ((bool)value));
        }

        private sealed class Property
        {
            readonly object self;
            readonly PropertyInfo info;

            public Property(object self, PropertyInfo info)
            {
                this.self = self;
                this.info = info;
            }

            public object Value
            {
                get { return this.info.GetValue(self); }
                set { this.info.SetValue(self, value); }
            }
        }

        static object GetBindingSourceValue(FrameworkElement elm, DependencyProperty dp)
        {
            var se = GetBindingSourceProperty(elm, dp);
            return se is null ? null : se.Value;
        }

        static Property GetBindingSourceProperty(FrameworkElement elm, DependencyProperty dp)
        {
            var be = elm.GetBindingExpression(dp);
            if (be is object && be.ResolvedSource is object)
            {
                var pi = be.ResolvedSource.GetType().GetProperty(be.ResolvedSourcePropertyName);
                if (pi != null)
                {
                    return new Property(be.ResolvedSource, pi);
                }
            }
            return null;
        }
    }
}
