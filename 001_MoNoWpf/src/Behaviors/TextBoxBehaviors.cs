/*
 * Attached properties that shape what a text box accepts. IsFocusSelect selects all the text
 * whenever the box gains keyboard focus, except when focus came from a right-click, which is
 * tracked in one static field shared by all boxes so that a context-menu click keeps the current
 * selection. WindowsFile blocks typed characters that Path reports as invalid in file names, and
 * IsNumeric blocks characters that are not numeric. IsCalculate turns on IsNumeric and also lets
 * arithmetic signs through. WindowsFile and IsNumeric share one paste handler, which passes the
 * pasted text through ValidateValue and inserts it at the selection, or inserts nothing when
 * validation returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MoNo.Wpf.Behaviors
{
    public class TextBoxBehaviors
    {
        /// <summary>
        /// Textboxでfocusを得たら全文選択させるかをきめるプロパティ
        /// </summary>
        public static readonly DependencyProperty IsFocusSelectProperty =
            DependencyProperty.RegisterAttached("IsFocusSelect", typeof(Boolean), typeof(TextBoxBehaviors),
            new UIPropertyMetadata(OnPropertyChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetIsFocusSelect(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusSelectProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static void SetIsFocusSelect(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusSelectProperty, value);
        }

        /// <summary>
        /// 全選択を回避するため
        /// </summary>
        static private object _contextContent = null;

        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var tb = sender as TextBoxBase;
            if (tb == null)
                return;

            // Handlers are added or removed only on a real change of value, so setting true twice
            // does not attach a second copy.
            if ((bool)e.OldValue != (bool)e.NewValue)
            {
                if ((bool)e.NewValue == true)
                {
                    tb.GotKeyboardFocus += textBox_GotKeyboardFocus;
                    tb.PreviewMouseLeftButtonDown += textBox_PreviewMouseLeftButtonDown;
                    tb.PreviewMouseRightButtonDown += textBox_PreviewMouseRightButtonDown;
                }
                else
                {
                    tb.GotKeyboardFocus -= textBox_GotKeyboardFocus;
                    tb.PreviewMouseLeftButtonDown -= textBox_PreviewMouseLeftButtonDown;
                    tb.PreviewMouseRightButtonDown -= textBox_PreviewMouseRightButtonDown;
                }
            }
        }

        private static void textBox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Recording the right-clicked box lets the focus gain caused by that click skip the
            // select-all.
            _contextContent = sender;
        }

        private static void textBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var text = sender as TextBoxBase;
            if (text == null)
                return;

            // Select-all is queued on the dispatcher so that it runs after this focus event
            // completes. The field is then cleared, so a right-click spares only the first focus
            // gain that follows it.
            if (_contextContent != sender)
                text.Dispatcher.BeginInvoke(new Action(() => text.SelectAll()), null);

            _contextContent = null;
        }

        private static void textBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var text = sender as TextBoxBase;
            if (text == null)
                return;

            // A left click on an unfocused box focuses it and marks the click handled, so the
            // box's own caret placement does not run and the queued select-all stands. Once the
            // box has focus, clicks pass through and place the caret normally.
            if (!text.IsKeyboardFocused)
            {
                text.Focus();
                e.Handled = true;
            }

            _contextContent = null;
        }


        /// <summary>
        /// ファイル名に使用可能な文字のみ入力可能
        /// </summary>
        public static readonly DependencyProperty WindowsFileProperty =
            DependencyProperty.RegisterAttached("WindowsFile", typeof(bool), typeof(TextBoxBehaviors), new UIPropertyMetadata(false, WindowsFileChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetWindowsFile(DependencyObject obj)
        {
            return (bool)obj.GetValue(WindowsFileProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static void SetWindowsFile(DependencyObject obj, bool value)
        {
            obj.SetValue(WindowsFileProperty, value);
        }

        private static void WindowsFileChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.PreviewTextInput -= OnPreviewWindowsFileTextInput;
            if ((bool)e.NewValue)
            {
                tb.PreviewTextInput += OnPreviewWindowsFileTextInput;
                DataObject.AddPastingHandler(tb, TextBoxPastingEventHandler);
            }
        }

        private static void OnPreviewWindowsFileTextInput(object sender, TextCompositionEventArgs e)
        {
            // e.Text is checked as a substring of the invalid set, so a typed "/" is blocked,
            // while characters outside the set pass.
            char[] invalidChars = Path.GetInvalidFileNameChars();
            string invalidString = new string(invalidChars);

            if (!invalidString.Contains(e.Text))
                return;
            e.Handled = true;
        }

        /// <summary>
        /// 数値型のみか
        /// </summary>
        public static readonly DependencyProperty IsNumericProperty =
            DependencyProperty.RegisterAttached("IsNumeric", typeof(bool), typeof(TextBoxBehaviors), new UIPropertyMetadata(false, IsNumericChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetIsNumeric(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsNumericProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static void SetIsNumeric(DependencyObject obj, bool value)
        {
            obj.SetValue(IsNumericProperty, value);
        }

        /// <summary>
        /// 計算式にも使える数値型のみか
        /// </summary>
        public static readonly DependencyProperty IsCalculateProperty =
            DependencyProperty.RegisterAttached("IsCalculate", typeof(bool), typeof(TextBoxBehaviors), new UIPropertyMetadata(false, IsCalculateChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static bool GetIsCalculate(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCalculateProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static void SetIsCalculate(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCalculateProperty, value);
        }

        private static void IsNumericChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null)
                return;

            tb.PreviewTextInput -= OnPreviewNumericTextInput;
            if ((bool)e.NewValue)
            {
                tb.PreviewTextInput += OnPreviewNumericTextInput;

                DataObject.AddPastingHandler(tb, TextBoxPastingEventHandler);
            }
        }

        private static void IsCalculateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only true propagates, so turning IsCalculate off leaves IsNumeric on.
            if ((bool)e.NewValue)
                SetIsNumeric(sender, true);
        }

        private static void OnPreviewNumericTextInput(object sender, TextCompositionEventArgs e)
        {
            var sep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var baseText = "0123456789-" + sep;       //マイナスも一応含めておく
            var calcSigns = "()+-/*";
            if (baseText.Contains(e.Text))
                return;

            // The basic characters pass in every numeric box, but the signs pass only with
            // IsCalculate, so "*" is blocked in a plain numeric box and allowed in a calculate
            // box.
            if (GetIsCalculate(sender as DependencyObject) && calcSigns.Contains(e.Text))
                return;
            e.Handled = true;
        }

        private static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            var tb = sender as TextBox;

            string text = e.DataObject.GetData(typeof(string)) as string;
            text = ValidateValue(text, sender as DependencyObject);
            if ((tb != null) && !String.IsNullOrEmpty(text))
            {
                // 選択範囲を置き換え
                //   ""は選択範囲が０なのでキャレット位置に挿入される
                var t = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength);
                // With no selection, Text "12" with the caret at 1 and a pasted "5" gives "152".
                // The result then overwrites Text and is selected in full.
                tb.Text = t.Insert(tb.CaretIndex, text);
                tb.SelectAll();
            }

            // 貼り付けはキャンセル
            e.CancelCommand();
            e.Handled = true;
        }

        private static bool IsNumeric(string val)
        {
            int retInt = 0;
            if (Int32.TryParse(val, out retInt))
                return true;

            double retDouble = 0;
            if (Double.TryParse(val, out retDouble))
                return true;

            return false;
        }

        private static bool CanCalculate(string val)
        {
            //計算できるか適当に試す
            try
            {
                // DataTable.Compute evaluates the string as a column expression with an empty
                // filter, so "(1+2)*3" succeeds. Any exception, including one from a malformed
                // expression, counts as not calculable.
                var t = new DataTable();
                t.Compute(val, string.Empty);
                return true;
            }
            catch
            {
                //失敗=計算できない
                return false;
            }
        }

        private static string ValidateValue(string value, DependencyObject obj)
        {
            // Numeric text passes unchanged in every mode, and expressions pass only with
            // IsCalculate. With WindowsFile, text that is neither has its invalid file-name
            // characters stripped instead of being rejected, e.g. "a/b" becomes "ab". In the
            // remaining cases null makes the paste insert nothing.
            if (IsNumeric(value))
                return value;

            if (GetIsCalculate(obj))
            {
                if (CanCalculate(value))
                    return value;
            }

            if (GetWindowsFile(obj))
            {
                char[] invalidChars = Path.GetInvalidFileNameChars();
                string invalidString = new string(invalidChars);
                // Putting the escaped set in brackets makes a character class, so each invalid
                // character matches on its own and is replaced with nothing.
                string replaceStr = string.Format("[{0}]", Regex.Escape(invalidString));
                return Regex.Replace(value, replaceStr, "");
            }

            return null;
        }
    }
}
