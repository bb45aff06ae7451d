/*
 * Keeps a bindable IList in step with a multi-select ListBox's selection. While attached, each
 * SelectionChanged removes the items the ListBox dropped from the list and appends newly selected
 * ones. When every item in the list was among those removed, the list is cleared outright. When a
 * list that raises collection-change notifications is assigned and the ListBox is not in single
 * selection mode, each later change to that list adds its items to the ListBox's selection and
 * refreshes the item view.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace MoNo.Wpf.Behaviors
{
    public class ListBoxBehavior : Behavior<ListBox>
    {
        public static DependencyProperty SelectedItemsProperty =
                DependencyProperty.Register("SelectedItems", typeof(IList), typeof(ListBoxBehavior),
                new FrameworkPropertyMetadata(OnPropertyChanged));

        protected override void OnAttached()
        {
            base.OnAttached();

            var list = AssociatedObject;
            if (list != null)
                list.SelectionChanged += new SelectionChangedEventHandler(list_SelectionChanged);
        }

        protected override void OnDetaching()
        {
            var list = AssociatedObject;
            if (list != null)
                list.SelectionChanged -= new SelectionChangedEventHandler(list_SelectionChanged);

            base.OnDetaching();
        }

        private static void OnPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var listBox = (obj as ListBoxBehavior).AssociatedObject;
            if (listBox.SelectionMode == SelectionMode.Single)
                return;

            INotifyCollectionChanged notifyCollection =
                e.NewValue as INotifyCollectionChanged;
            if (notifyCollection != null)
            {
                notifyCollection.CollectionChanged +=
                    new NotifyCollectionChangedEventHandler(
                         (sender, e2) =>
                         {
                             // The handler reads the list captured from e.NewValue rather than the
                             // sender, and it only adds, so items removed from the bound list stay
                             // selected in the ListBox.
                             IList selecteditems = e.NewValue as IList;
                             if (selecteditems != null)
                             {
                                 foreach (var item in selecteditems)
                                 {
                                     if (!listBox.SelectedItems.Contains(item))
                                         listBox.SelectedItems.Add(item);
                                 }
                             }

                             (obj as ListBoxBehavior).AssociatedObject.Items.Refresh();
                         });
            }
        }

        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // oldAllInNew stays true only when every item in the bound list appears in
            // RemovedItems, e.g. list {A,B} with RemovedItems {A,B,C}. It is also true for an
            // empty list, which the Count check below excludes.
            bool oldAllInNew = true;
            foreach (var item in SelectedItems)
            {
                if (!e.RemovedItems.Contains(item))
                {
                    oldAllInNew = false;
                    break;
                }
            }

            if ((SelectedItems.Count > 0) && oldAllInNew)
                SelectedItems.Clear();
            else
            {
                foreach (var item in e.RemovedItems)
                    SelectedItems.Remove(item);
            }

            // Added items are appended only if absent, so this path adds no duplicates to the
            // list.
            foreach (var item in e.AddedItems)
            {
                if (!SelectedItems.Contains(item))
                    SelectedItems.Add(item);
            }
        }
    }
}
