/*
 * Builds MenuItem values for the studio menus from plain .NET arguments, and provides base classes
 * that produce context-menu items when one entry is selected. The factory methods turn empty icon
 * or tooltip strings and a null key tuple into absent F# options before calling the MenuItem
 * constructors. Both context-menu bases implement IContextMenuFactory explicitly. They take the
 * entry array and application context from the caller and return an empty list unless exactly one
 * entry is selected and its Object has the expected type. Otherwise they pass the typed values to
 * the subclass's abstract CreateMenuItems.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MoNo.Wpf;

namespace MoNo.Studio
{
    public static class MenuItemFactory
    {
        /// <summary>
        /// A null or empty icon or tooltip becomes None, a null FSharpOption, so passing "" is the
        /// same as leaving it out. A null key tuple likewise means no shortcut.
        /// </summary>
        public static MenuItem Command(string caption, ICommand command, string icon = null, string tooltip = null, Tuple<Key, ModifierKeys> key = null)
        {
            return MenuItem.NewCommandMenu(
                new MenuLabel(
                    caption,
                    string.IsNullOrEmpty(icon) ? null : FSharpOption<string>.Some(icon),
                    string.IsNullOrEmpty(tooltip) ? null : FSharpOption<string>.Some(tooltip)),
                command,
                key == null ? null : FSharpOption<Tuple<Key, ModifierKeys>>.Some(key));
        }

        /// <summary>
        /// Uses the same option mapping as Command, but passes a reactive bool to NewToggleMenu
        /// instead of a command.
        /// </summary>
        public static MenuItem Toggle(string caption, IReactive<bool> toggle, string icon = null, string tooltip = null, Tuple<Key, ModifierKeys> key = null)
        {
            return MenuItem.NewToggleMenu(
                new MenuLabel(
                    caption,
                    string.IsNullOrEmpty(icon) ? null : FSharpOption<string>.Some(icon),
                    string.IsNullOrEmpty(tooltip) ? null : FSharpOption<string>.Some(tooltip)),
                toggle,
                key == null ? null : FSharpOption<Tuple<Key, ModifierKeys>>.Some(key));
        }

        /// <summary>
        /// Folder items take no shortcut key, and the child item sequence is passed through as
        /// given.
        /// </summary>
        public static MenuItem Folder(string caption, IEnumerable<MenuItem> items, string icon = null, string tooltip = null)
        {
            return MenuItem.NewFolderMenu(
                new MenuLabel(
                    caption,
                    string.IsNullOrEmpty(icon) ? null : FSharpOption<string>.Some(icon),
                    string.IsNullOrEmpty(tooltip) ? null : FSharpOption<string>.Some(tooltip)),
                items);
        }
    }


    /// コンテキストメニューを作成するクラス
    [Serializable]
    public abstract class ContextMenuFactory<TTarget> : IContextMenuFactory
    {
        /// <summary>
        /// Called only when exactly one entry is selected and its Object is a TTarget. The same
        /// entry is passed along as well, so subclasses can read more than the cast object.
        /// </summary>
        public abstract FSharpList<MenuItem> CreateMenuItems(TTarget target, Entry entry, ApplicationContext context);

        FSharpList<MenuItem> IContextMenuFactory.CreateMenuItems(Entry[] entries, ApplicationContext context)
        {
            // A null array, zero entries or a multi-selection all fall through to the empty list,
            // so no menu is offered for them.
            if (entries != null && entries.Length == 1)
            {
                var entry = entries[0];
                var obj = entry.Object;
                // If the entry's Object is null or of another type, the type test fails and an
                // empty list is returned rather than an invalid cast.
                if (obj is TTarget)
                {
                    return CreateMenuItems((TTarget)obj, entry, context);
                }
                return FSharpList<MenuItem>.Empty;
            }
            return FSharpList<MenuItem>.Empty;
        }
    }


    /// コンテキストメニューを作成するクラス
    [Serializable]
    public abstract class ContextMenuFactory<TContext, TTarget> : IContextMenuFactory where TContext : ApplicationContext
    {
        public abstract FSharpList<MenuItem> CreateMenuItems(TTarget target, Entry entry, TContext context);

        FSharpList<MenuItem> IContextMenuFactory.CreateMenuItems(Entry[] entries, ApplicationContext context)
        {
            // Unlike the one-parameter form, the context must also be a TContext. For example, a
            // plain ApplicationContext passed where a subclass is required returns an empty list
            // before the entry is examined.
            if (entries == null || entries.Length != 1 || !(context is TContext))
            {
                return FSharpList<MenuItem>.Empty;
            }
            var entry = entries[0];
            var con = (TContext)context;
            var obj = entry.Object;
            if (obj is TTarget)
            {
                return CreateMenuItems((TTarget)obj, entry, con);
            }
            return FSharpList<MenuItem>.Empty;
        }
    }
}
