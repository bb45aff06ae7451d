/*
 * Menu that mirrors its items' keyboard shortcuts into the InputBindings of the window hosting it.
 * On an ItemsSource change, bindings matching the old items' shortcuts are removed first, then
 * bindings for the new items are added. Folder items are walked recursively, so nested leaves
 * count too. The context menu and toolbar call UpdateKeyBindings as well, so all three share this
 * scheme.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Studio.Views
{
    /// <summary>
    /// AutoMenu.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoMenu : Menu
    {
        public IEnumerable<MenuItem> ItemsSource
        {
            get { return (IEnumerable<MenuItem>)base.ItemsSource; }
            set { base.ItemsSource = value; }
        }

        public AutoMenu()
        {
            InitializeComponent();
        }

        static void SetKeyBindings(Window window, IEnumerable<MenuItem> items)
        {
            foreach (var item in items)
            {
                if (item.IsFolderMenu)
                {
                    SetKeyBindings(window, item.Items);
                }
                else
                {
                    // Leaves without a key binding come back as None and are skipped.
                    var binding = item.TryGetKeyBinding();
                    if (OptionModule.IsSome(binding))
                        window.InputBindings.Add(binding.Value);
                }
            }
        }

        static void RemoveKeyBindings(Window window, IEnumerable<MenuItem> items)
        {
            // Folder menus are walked recursively, so shortcuts of nested items are collected too.
            var keys = new HashSet<Tuple<Key, ModifierKeys>>(
                LeafItems(items).SelectMany(item => OptionModule.ToList(item.ShortcutKey)));
            // Matching is by key and modifiers only, so any KeyBinding on the window with the same
            // chord is removed, wherever it came from. ToArray takes the matches before removal
            // starts, so the collection is not changed while it is being enumerated.
            var bindings = window.InputBindings.OfType<KeyBinding>()
                .Where(binding => keys.Contains(Tuple.Create(binding.Key, binding.Modifiers)))
                .ToArray();
            CoreUT.ForEach<KeyBinding>(bindings, binding => window.InputBindings.Remove(binding));
        }

        static IEnumerable<MenuItem> LeafItems(IEnumerable<MenuItem> items)
        {
            // Flattens folders depth-first: [a, folder[b, folder[c]]] yields a, b, c.
            return items.SelectMany(item => item.IsFolderMenu ? LeafItems(item.Items) : new[] { item });
        }

        public static void UpdateKeyBindings(Window window, IEnumerable oldItemsSource, IEnumerable newItemsSource)
        {
            // A control not yet placed in a window has nothing to update.
            if (window == null)
                return;
            // OfType drops elements that are not MenuItem. Removing before adding means a shortcut
            // present in both the old and new lists is still bound afterwards.
            if (oldItemsSource != null)
                RemoveKeyBindings(window, oldItemsSource.OfType<MenuItem>());
            if (newItemsSource != null)
                SetKeyBindings(window, newItemsSource.OfType<MenuItem>());
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            UpdateKeyBindings(Window.GetWindow(this), oldValue, newValue);
            base.OnItemsSourceChanged(oldValue, newValue);
        }
    }
}
