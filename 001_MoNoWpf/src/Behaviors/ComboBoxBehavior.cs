/*
 * Attached properties that limit what a ComboBox's text can receive. Setting IsNumeric rewires the
 * input handlers so that typed characters other than digits, the minus sign and the current
 * culture's decimal separator are swallowed. After accepted input, an empty Text is reset to "0",
 * and pasted text is parsed before it is written. IsInputMethodEnabled waits for the ComboBox to
 * load, then finds the editable TextBox in its template and copies the new value onto that box's
 * input method setting.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MoNo.Wpf.Behaviors
{
    public class ComboBoxBehavior
    {
        /// <summary>
        /// 数値型のみか
        /// </summary>
        public static readonly DependencyProperty IsNumericProperty =
            DependencyProperty.RegisterAttached("IsNumeric", typeof(bool), typeof(ComboBoxBehavior), new UIPropertyMetadata(false, IsNumericChanged));

        [AttachedPropertyBrowsableForType(typeof(ComboBox))]
        public static bool GetIsNumeric(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsNumericProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(ComboBox))]
        public static void SetIsNumeric(DependencyObject obj, bool value)
        {
            obj.SetValue(IsNumericProperty, value);
        }

        private static void IsNumericChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            if (cb == null)
                return;

            // Removing before adding keeps at most one copy of each input handler, however often
            // the value is set.
            cb.PreviewTextInput -= OnPreviewTextInput;
            cb.TextInput -= OnTextInput;
            if ((bool)e.NewValue)
            {
                cb.PreviewTextInput += OnPreviewTextInput;
                cb.TextInput += OnTextInput;

                DataObject.AddPastingHandler(cb, PastingEventHandler);
            }
        }

        private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var sep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Contains tests e.Text as a substring, so with a "." separator a typed "5" or "."
            // passes, while "a" is marked handled and never reaches the text.
            if (("0123456789-" + sep).Contains(e.Text))
                return;
            e.Handled = true;
        }

        private static void OnTextInput(object sender, TextCompositionEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb == null)
                return;

            // This runs after input has passed the preview filter, so a box left empty shows "0"
            // rather than blank text.
            if (String.IsNullOrEmpty(cb.Text))
                cb.Text = "0";
        }

        private static void PastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            var cb = sender as ComboBox;

            string text = e.DataObject.GetData(typeof(string)) as string;
            text = ValidateValue(text);
            if ((cb != null) && !String.IsNullOrEmpty(text))
                cb.Text = text;

            // The default paste is cancelled in every case, and a value that parsed replaces the
            // whole Text instead of going in at the caret.
            e.CancelCommand();
            e.Handled = true;
        }

        /// <summary>
        /// Text that Int32 or Double parses with the current culture passes unchanged; anything
        /// else gives null, so the paste inserts nothing.
        /// </summary>
        private static string ValidateValue(string value)
        {
            int retInt;
            double retDouble;
            return Int32.TryParse(value, out retInt) || Double.TryParse(value, out retDouble) ? value : null;
        }

        public static readonly DependencyProperty IsInputMethodEnabledProperty =
            DependencyProperty.RegisterAttached("IsInputMethodEnabled", typeof(bool), typeof(ComboBoxBehavior), new UIPropertyMetadata(true, OnIsInputMethodEnabledChanged));

        public static bool GetIsInputMethodEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsInputMethodEnabledProperty);
        }

        public static void SetIsInputMethodEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsInputMethodEnabledProperty, value);
        }

        private static void OnIsInputMethodEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as ComboBox;
            if (ctrl == null)
                return;

            // The lookup waits for Loaded because the template's named parts exist only after the
            // template is applied, and the captured args supplies the value to set.
            ctrl.Loaded += (s, e) =>
            {
                var tb = UIChildFinder.FindChild(ctrl, typeof(TextBox), "PART_EditableTextBox");
                // If the template has no such text box, the setting is not applied.
                if (tb == null)
                    return;

                tb.SetValue(InputMethod.IsInputMethodEnabledProperty, args.NewValue);
            };
        }
    }
}
