/*
 * Drives keyboard focus from a two-way bindable attached flag. Setting IsFocused to true on an
 * enabled element focuses it and selects all the text in a TextBox, or moves focus to the next
 * element when the element cannot take focus itself. The flag is then queued to return to false,
 * so a bound source can set true again later and trigger another focus change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MoNo.Wpf.Behaviors
{
    public class FocusBehavior
    {
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusBehavior),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsFocusedPropertyChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedPropertyChanged(DependencyObject dpObj, DependencyPropertyChangedEventArgs e)
        {
            var fe = dpObj as UIElement;
            if (fe == null)
                return;

            if ((bool)e.NewValue)
            {
                if (fe.IsEnabled)
                {
                    if (fe.Focusable)
                    {
                        fe.Focus();
                        if (fe is TextBox)
                            (fe as TextBox).SelectAll();
                    }
                    else
                        fe.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                Action<UIElement> act =
                    elem =>
                    {
                        if (elem != null)
                            SetIsFocused(elem, false);
                    };
                // The reset to false is queued on the dispatcher rather than done inline, and it
                // happens even when the element is disabled. The false value passes through this
                // callback without acting, and the two-way binding carries it back to the source.
                fe.Dispatcher.BeginInvoke(act, fe);
            }
        }
    }
}
