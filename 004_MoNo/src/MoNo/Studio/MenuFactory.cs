/*
 * Builds menu items from plugins and keeps a context menu in step with the current selection. Menu
 * factories are exported by CoreUT.PluginContainer, and their items are merged through
 * MenuItem.Normalize. createContextMenuItems follows con.SceneGraph and rebuilds its menu whenever
 * the selected entries change or one of them reports an Object property change.
 */
using System;
using System.Linq;
using System.ComponentModel;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using MoNo.Wpf;

namespace MoNo.Studio
{
    public static class MenuFactory
    {
        /// <summary>
        /// Every exported IMenuFactory adds items for the context. These are concatenated in export
        /// order, passed through MenuItem.Normalize, then copied into an F# list.
        /// </summary>
        public static FSharpList<MenuItem> getPluginMainMenuItems(ApplicationContext con)
        {
            return SeqModule.ToList(MenuItem.Normalize((CoreUT.PluginContainer.GetExports<IMenuFactory>().SelectMany((factory) => factory.Value.CreateMenuItems(con)))));
        }

        /// <summary>
        /// Works like the main menu, but each context-menu factory also receives the selected
        /// entries.
        /// </summary>
        public static FSharpList<MenuItem> getPluginContextMenuItems(ApplicationContext con, Entry[] selectedEntries)
        {
            return SeqModule.ToList(MenuItem.Normalize((CoreUT.PluginContainer.GetExports<IContextMenuFactory>().SelectMany((factory) => factory.Value.CreateMenuItems(selectedEntries, con)))));
        }

        public static IReactive<FSharpList<MenuItem>> createContextMenuItems(ApplicationContext con, FSharpFunc<Entry[], FSharpList<MenuItem>> menuFactory)
        {
            // Reactive.bind runs the lambda again for each new con.SceneGraph value, so every
            // scene graph gets its own menu source.
            return Reactive.bind<FSharpOption<SceneGraph>, IReactive<FSharpList<MenuItem>>, FSharpList<MenuItem>, IReactive<FSharpOption<SceneGraph>>>(
                FSharpFunc<FSharpOption<SceneGraph>, IReactive<FSharpList<MenuItem>>>.FromConverter((_arg1) =>
            {

            // F# represents None as null, so this branch handles a present scene graph.
            if (_arg1 != null)
            {
                var sg = _arg1.Value;

                var menu =
                    new Reactive<FSharpList<MenuItem>>(menuFactory.Invoke((sg.SelectedEntries).ToArray()));

                PropertyChangedEventHandler handler = (sender, e) =>
                {
                    // Only an Object property change triggers a rebuild; other property changes
                    // leave the menu as it is.
                    if (e.PropertyName == "Object")
                    {
                        menu.Val = menuFactory.Invoke((sg.SelectedEntries).ToArray());
                    }
                };

                var eventTarget = sg.SelectedEntries;

                // A selection change rebuilds the menu, then moves the handler from removed
                // entries onto added ones.
                eventTarget.CollectionChanged += (sender, e) =>
                    {
                        menu.Val = menuFactory.Invoke((sg.SelectedEntries).ToArray());
                        if (e.OldItems != null)
                        {
                            foreach (var entry in e.OldItems.Cast<Entry>())
                            {
                                ((FreezableEx)entry).PropertyChanged -= handler;
                            }
                        }
                        {
                            var _arg2 = e.NewItems;
                            if (_arg2 != null)
                            {
                                foreach (var entry in _arg2.Cast<Entry>())
                                {
                                    ((FreezableEx)entry).PropertyChanged += handler;
                                }
                            }
                        }
                    };
                return (IReactive<FSharpList<MenuItem>>)menu;

            }
            else
            {
                // With no scene graph, the menu is a fixed empty list.
                return Reactive.ofValue<FSharpList<MenuItem>>(FSharpList<MenuItem>.Empty);
            }}), con.SceneGraph);
        }
    }
}
