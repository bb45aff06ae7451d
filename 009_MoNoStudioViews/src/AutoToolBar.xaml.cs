/*
 * Toolbar built from MenuItem objects that shares AutoMenu's shortcut registration. It also
 * controls whether item labels are shown. Setting UseItemLabel drives ItemLabelVisibility through
 * its change callback, and the item templates can read that value. The size enum gives named steps
 * for toolbar buttons.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MoNo.Wpf;

namespace MoNo.Studio.Views
{
    public enum AutoToolBarButtonSize
    {
        /// <summary>
        /// Ordered from 0 for the smallest to 4 for the largest.
        /// </summary>
        XSmall = 0, Small = 1, Normal = 2, Large = 3, XLarge = 4
    }

    /// <summary>
    /// AutoToolBar.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoToolBar : ToolBar
    {
        /// <summary>
        /// The getter is private, so code outside the class changes it by assigning it or through
        /// UseItemLabel. Its default of Visible matches UseItemLabel's default of true.
        /// </summary>
        public static readonly DependencyProperty ItemLabelVisibilityProperty =
            PropertyHelper<AutoToolBar>.Register<Visibility>(o => o.ItemLabelVisibility, Visibility.Visible);
        public Visibility ItemLabelVisibility
        {
            private get { return (Visibility)GetValue(ItemLabelVisibilityProperty); }
            set { SetValue(ItemLabelVisibilityProperty, value); }
        }

        public IEnumerable<MenuItem> ItemsSource
        {
            get { return (IEnumerable<MenuItem>)base.ItemsSource; }
            set { base.ItemsSource = value; }
        }

        public bool UseItemLabel
        {
            get { return (bool)GetValue(UseItemLabelProperty); }
            set { SetValue(UseItemLabelProperty, value); }
        }

        public static readonly DependencyProperty UseItemLabelProperty =
            PropertyHelper<AutoToolBar>.Register<bool>(o => o.UseItemLabel, true,
            (s, e) =>
            {
                // true maps to Visible and false to Collapsed, so labels are hidden without
                // keeping their space.
                if (e.NewValue)
                    s.ItemLabelVisibility = Visibility.Visible;
                else
                    s.ItemLabelVisibility = Visibility.Collapsed;
            });



        public AutoToolBar()
        {
            InitializeComponent();
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            // Uses the same window lookup and old-then-new update as AutoMenu.
            AutoMenu.UpdateKeyBindings(System.Windows.Window.GetWindow(this), oldValue, newValue);
            base.OnItemsSourceChanged(oldValue, newValue);
        }
    }
}
