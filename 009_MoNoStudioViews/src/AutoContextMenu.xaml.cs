/*
 * Context menu whose items are typed as MenuItem objects. When its items change, it moves their
 * keyboard shortcuts onto the window that contains OwnerControl.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// AutoContextMenu.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoContextMenu : ContextMenu
    {
        public IEnumerable<MenuItem> ItemsSource
        {
            get { return (IEnumerable<MenuItem>)base.ItemsSource; }
            set { base.ItemsSource = value; }
        }

        public Control OwnerControl { get; set; }

        public AutoContextMenu()
        {
            InitializeComponent();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // While OwnerControl is unset, window is null and UpdateKeyBindings does nothing, so
            // items assigned before an owner is set get no shortcuts.
            var window = OwnerControl == null ? null : Window.GetWindow(OwnerControl);
            AutoMenu.UpdateKeyBindings(window, oldValue, newValue);
            base.OnItemsSourceChanged(oldValue, newValue);
        }
    }
}
