/*
 * Extends a list view with three features: arrow-key moves of a single selection, drag-reordering
 * of rows, and hiding grid columns by index. Reordering does not change the items itself. A press
 * records the row under the pointer, and a move past the system drag threshold starts a
 * synchronous drag with a floating adorner. A drop raises Moved with the target index and the
 * dragged data. Adorners and pending drag state are shared fields, reset by CleanUpData after the
 * drag or on mouse-up. Dragging stays inert until AllowDrop is set, because the constructor turns
 * it off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MoNo.Wpf.Controls {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using MoNo.Wpf.Adorners;

    public class ListViewEx : ListView {
        private object _draggedData;
        private int? _draggedItemIndex;
        private Point? _initialPosition;
        private DragContentAdorner _dragAdorner;
        private InsertionAdorner _insertionAdorner;
        private Point _mouseOffsetFromItem;

        public event EventHandler<MoveEventArgs> Moved;

        public ListViewEx() {
            SelectionMode = System.Windows.Controls.SelectionMode.Extended;
            AllowDrop = false;
        }

        #region Move selection up/down one with keypress

        /// <summary>
        /// Up and Down are marked handled even when the selection is at an edge, so the default
        /// keyboard navigation never runs. Selecting one item also collapses any multi-selection.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            if (e.Key == Key.Up) {
                e.Handled = true;
                if (SelectedItems.Count > 0) {
                    // Up steps back from the first entry of SelectedItems. Down steps forward from
                    // the last entry.
                    int i = Items.IndexOf(SelectedItems[0]) - 1;
                    if (i >= 0) {
                        SelectedItem = Items[i];
                        ScrollIntoView(SelectedItem);
                    }
                }
            } else if (e.Key == Key.Down) {
                e.Handled = true;
                if (SelectedItems.Count > 0) {
                    int i = Items.IndexOf(SelectedItems[SelectedItems.Count - 1]) + 1;
                    if (i < Items.Count) {
                        SelectedItem = Items[i];
                        ScrollIntoView(SelectedItem);
                    }
                }
            } else {
                base.OnPreviewKeyDown(e);
            }
        }
        #endregion

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnPreviewMouseLeftButtonDown(e);
            var item = e.OriginalSource as FrameworkElement;
            if (item == null) {
                return;
            }

            // A press outside any row yields null and leaves no pending drag. The position, offset
            // and index below are recorded only for a press on a row.
            _draggedData = this.GetItemData(item);
            if (_draggedData == null) {
                return;
            }
            _initialPosition = PointToScreen(e.GetPosition(this));
            // The pointer's offset within the pressed row is passed to the drag adorner so the
            // floating copy stays under the pointer at the same spot.
            _mouseOffsetFromItem = this.PointToItem(item, _initialPosition.Value);
            _draggedItemIndex = this.GetItemIndex(_draggedData);
        }

        #region drag

        /// <summary>
        /// A drag starts when either axis exceeds its system minimum. For example, moving 5 pixels
        /// horizontally starts a drag when the horizontal minimum is 4, whatever the vertical
        /// movement.
        /// </summary>
        private static bool MovedEnoughForDrag(Vector delta) {
            return Math.Abs(delta.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(delta.Y) > SystemParameters.MinimumVerticalDragDistance;
        }

        /// <summary>
        /// Resets all pending drag state and detaches both adorners, so the next press starts
        /// fresh.
        /// </summary>
        private void CleanUpData() {
            _initialPosition = null;
            _draggedData = null;
            if (_dragAdorner != null) {
                _dragAdorner.Detach();
                _dragAdorner = null;
            }
            if (_insertionAdorner != null) {
                _insertionAdorner.Detach();
                _insertionAdorner = null;
            }
            _draggedItemIndex = null;
        }

        /// <summary>
        /// This event handler gets the underlying MouseMove event and
        /// reformulate it into this object's API.  
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseMove(MouseEventArgs e) {
            base.OnPreviewMouseMove(e);
            if (!AllowDrop) return;
            if (_draggedData == null || !_initialPosition.HasValue) {
                return;
            }

            Point position = PointToScreen(e.GetPosition(this));

            // The drag starts only when a press on a row was recorded and the pointer has moved
            // past the threshold since then.
            if (MovedEnoughForDrag(_initialPosition.Value - position)) {
                _dragAdorner = new DragContentAdorner(this,
                        _draggedData, ItemTemplate, _mouseOffsetFromItem);

                _dragAdorner.SetScreenPosition(position);

                // DoDragDrop blocks until the drop or cancel completes. OnDrop therefore still
                // sees _draggedData, and cleanup runs only afterwards.
                DragDrop.DoDragDrop(this, _draggedData,
                    System.Windows.DragDropEffects.Move);

                CleanUpData();
            }
        }

        /// <summary>
        /// When the item under the pointer has no row container, the marker goes after the last
        /// container, meaning the drop would append.
        /// </summary>
        private void CreateInsertionAdorner(DependencyObject draggedItem) {
            FrameworkElement itemContainer = this.GetItemContainer(draggedItem);

            bool insertAfter = false;
            if (itemContainer == null) {
                itemContainer = this.GetLastContainer();
                insertAfter = true;
            }

            _insertionAdorner = new InsertionAdorner(itemContainer, insertAfter);
        }

        protected override void OnPreviewDragEnter(DragEventArgs e) {
            base.OnPreviewDragEnter(e);
            if (!AllowDrop) return;
            CreateInsertionAdorner(e.OriginalSource as DependencyObject);
        }

        protected override void OnPreviewDragOver(DragEventArgs e) {
            base.OnPreviewDragOver(e);
            if (!AllowDrop) return;
            var position = this.PointToScreen(e.GetPosition(this));
            if (_dragAdorner != null)
                _dragAdorner.SetScreenPosition(position);
        }
        protected override void OnPreviewDragLeave(DragEventArgs e) {
            base.OnPreviewDragLeave(e);
            if (!AllowDrop) return;

            if (_insertionAdorner != null) {
                _insertionAdorner.Detach();
                _insertionAdorner = null;
            }
        }

        /// <summary>
        /// Handler for drop event.  If we wanted to customize drop behavior,
        /// this is the method to alter.
        /// </summary>
        /// <param name="droppedItemIndex"></param>
        private void DropItemAt(int? droppedItemIndex) {
            // A null index, such as a drop below the last row, becomes Items.Count, meaning the
            // end of the list.
            if (droppedItemIndex == null)
                droppedItemIndex = Items.Count;

            if (Moved != null)
                Moved(this,
                    new MoveEventArgs(droppedItemIndex.Value, _draggedData)
                );
        }

        protected override void OnDrop(DragEventArgs e) {
            base.OnDrop(e);
            if (!AllowDrop) return;
            // The target index comes from the row under the drop point, not from the dragged
            // item's original index.
            var data = this.GetItemData(e.OriginalSource as DependencyObject);
            this.DropItemAt(this.GetItemIndex(data));
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e) {
            base.OnPreviewMouseUp(e);
            if (!AllowDrop) return;
            CleanUpData();
        }
        #endregion

        #region Hide specific columns
        public static readonly DependencyProperty HideColumnsProperty =
            DependencyProperty.Register("HideColumns",
                typeof(string),
                typeof(ListViewEx),
                new FrameworkPropertyMetadata(HideColumnsChangedCallback));


        private static void HideColumnsChangedCallback(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs args) {
            List<GridViewColumn> columns = null;
            var lv = (ListView)sender;
            GridView gv = (GridView)lv.View;

            // On the first change, the full column set is saved in Tag. Later changes always
            // restore from that saved set, so indices always refer to the original column order.
            if (lv.Tag == null) {
                columns = new List<GridViewColumn>();
                foreach (GridViewColumn col in gv.Columns) {
                    columns.Add(col);
                }
                lv.Tag = columns;
            } else {
                columns = (List<GridViewColumn>)lv.Tag;
            }


            /* Restore the columns  */
            gv.Columns.Clear();
            foreach (GridViewColumn col in columns) {
                gv.Columns.Add(col);
            }

            // Null hides nothing: the empty string splits into one empty entry, which fails to
            // parse. Non-numeric entries are skipped in the same way.
            string hideColumnsText = (string)args.NewValue ?? string.Empty;
            var colsToHide = new List<GridViewColumn>();
            foreach (var indexStr in hideColumnsText.Split(',')) {
                int index;
                if (int.TryParse(indexStr, out index)) {
                    colsToHide.Add(gv.Columns[index]);
                }
            }
            // Columns are collected first and removed afterwards, so removals do not shift the
            // indices still being looked up. For example, "0,2" on columns A, B and C leaves only
            // B.
            colsToHide.ForEach(w => gv.Columns.Remove(w));
        }
        public string HideColumns {
            get { return (string)GetValue(HideColumnsProperty); }
            set { SetValue(HideColumnsProperty, value); }
        }

        #endregion


    }

}
