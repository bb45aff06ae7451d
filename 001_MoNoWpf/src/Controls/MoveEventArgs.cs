/*
 * Carries the target index of a drag move and the dragged item's data to handlers of
 * ListViewEx.Moved.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MoNo.Wpf.Controls {
    using System.Windows;
    using System.Windows.Controls;

    public class MoveEventArgs : EventArgs {
        public readonly int? Index;

        // Item being moved
        public object Item;

        public MoveEventArgs(int? index, object item) {
            Index = index;
            Item = item;
        }
    }
}
