/*
 * Exposes whether the attached element has validation errors as a bindable HasError flag. It
 * handles the Validation.Error routed event that bubbles up from the element and its children, and
 * keeps a running count of errors added and removed. HasError is true while that count is nonzero.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace MoNo.Wpf.Behaviors
{
    public class ValidationBehavior : Behavior<DependencyObject>
    {
        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.Register("HasError", typeof(bool), typeof(ValidationBehavior), new UIPropertyMetadata(false));

        private int _errorCount = 0;

        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            Validation.AddErrorHandler(AssociatedObject, ErrorHandler);
        }

        protected override void OnDetaching()
        {
            Validation.RemoveErrorHandler(AssociatedObject, ErrorHandler);

            base.OnDetaching();
        }

        private void ErrorHandler(object sender, ValidationErrorEventArgs e)
        {
            switch (e.Action)
            {
                case ValidationErrorEventAction.Added:
                    _errorCount++;
                    break;
                case ValidationErrorEventAction.Removed:
                    _errorCount--;
                    break;
            }

            // A count rather than a single flag copes with several bindings failing at once: two
            // Added events followed by one Removed leave 1, so HasError stays true.
            HasError = (_errorCount == 0) ? false : true;
        }
    }
}
