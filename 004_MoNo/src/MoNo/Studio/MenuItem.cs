/*
 * Models a menu entry as a closed set of five cases: command, toggle, folder, inspect and
 * separator. An integer tag, fixed when each case is built, tells them apart, and the base-class
 * properties switch on that tag and cast to the matching nested case class to read its fields.
 * Cases that lack a field get a neutral default such as null, an empty sequence or a fresh false
 * reactive. The static factories wrap optional shortcut, icon and tooltip values in FSharpOption,
 * where null stands for None. TryGetKeyBinding turns command and toggle shortcuts into WPF key
 * bindings, and GroupBy and Normalize merge a flat sequence of entries by label, keeping
 * first-seen order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Input;
using MoNo;
using MoNo.Studio;

namespace MoNo.Studio
{
    /// <summary>
    /// Base of the union. The tag says which nested case class an instance really is, and every
    /// switch below casts on that basis. Instances come from the static factories and the Separator
    /// singleton, because the constructor is internal.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public class MenuItem
    {
        /// <summary>
        /// Case number set at construction: 0 command, 1 toggle, 2 folder, 3 inspect, 4 separator.
        /// Because it is readonly, an item never changes case after it is built.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Separators carry no data, so the base class is built directly with tag 4 instead of
        /// through a nested case class, and one instance is shared.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly MenuItem _unique_Separator = new MenuItem(4);

        /// <summary>
        /// Returns the shared instance, so separators obtained here are the same object and compare
        /// equal by reference.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static MenuItem Separator
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
            get
            {
                return _unique_Separator;
            }
        }

        /// <summary>
        /// Tests the tag rather than reference identity with Separator.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsSeparator
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return Tag == 4;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        /// <summary>
        /// Internal, so code outside the assembly cannot pair a tag with the wrong runtime class.
        /// The switches below cast on the tag, and pairing tag 0 with a plain MenuItem would make
        /// those casts throw InvalidCastException.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal MenuItem(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// A shortcutKey of null means no shortcut (None); otherwise it holds a key and its
        /// modifiers. The result is typed as the base class, so callers inspect it through the
        /// tag-based properties.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static MenuItem NewCommandMenu(MenuLabel label, ICommand command, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> shortcutKey)
        {
            return new MenuItem.CommandMenu(label, command, shortcutKey);
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsCommandMenu
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return Tag == 0;
            }
        }

        /// <summary>
        /// The isChecked reactive is stored by reference, and TryGetKeyBinding later wraps that
        /// same reference. A shortcut therefore acts on the value that IsChecked exposes.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static MenuItem NewToggleMenu(MenuLabel label, IReactive<bool> isChecked, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> shortcutKey)
        {
            return new MenuItem.ToggleMenu(label, isChecked, shortcutKey);
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsToggleMenu
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        /// <summary>
        /// The sequence is stored as given. A lazy sequence is therefore run again by every
        /// consumer that enumerates Items.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        public static MenuItem NewFolderMenu(MenuLabel label, IEnumerable<MenuItem> items)
        {
            return new MenuItem.FolderMenu(label, items);
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsFolderMenu
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return Tag == 2;
            }
        }

        /// <summary>
        /// Children are not stored. Items produces them from target through menuFactory each time
        /// it is read.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
        public static MenuItem NewInspectMenu(MenuLabel label, object target, global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Collections.FSharpList<MenuItem>> menuFactory)
        {
            return new MenuItem.InspectMenu(label, target, menuFactory);
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsInspectMenu
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return Tag == 3;
            }
        }

        /// <summary>
        /// Supplies the text shown by the DebuggerDisplay attributes, rendering the item with
        /// FSharp.Core's %A structured printf format.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<MenuItem, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Casts to the case class that the tag names and returns its label field. A case built
        /// with a null label yields null here, which GroupBy relies on to skip it.
        /// </summary>
        public MenuLabel Label
        {
            get
            {
                switch (Tag) 
                { 
                    case 0 : 
                        {
                            MenuItem.CommandMenu _source = (MenuItem.CommandMenu)this;
                            return _source.label;
                        }
                    case 1 : 
                        {
                            MenuItem.ToggleMenu _source = (MenuItem.ToggleMenu)this;
                            return _source.label;
                        }
                    case 2 : 
                        {
                            MenuItem.FolderMenu _source = (MenuItem.FolderMenu)this;
                            return _source.label;
                        }
                    case 3 : 
                        {
                            MenuItem.InspectMenu _source = (MenuItem.InspectMenu)this;
                            return _source.label;
                        }
                    default : 
                        // Reached only for the separator. It allocates a new blank label with no
                        // icon or tooltip on every read, so two reads give two distinct objects.
                        return new MenuLabel("", null, null);
                }
            }
        }

        /// <summary>
        /// Derived from Label on every read. For a separator it is the caption of the blank default
        /// label.
        /// </summary>
        public string Caption
        {
            get
            {
                MenuItem _this = this;
                return _this.Label.captionText;
            }
        }

        public string Icon
        {
            get
            {
                MenuItem _this = this;
                // DefaultArg returns the icon string when iconOption is Some and string.Empty when
                // it is None. Callers therefore never receive null here.
                return global::Microsoft.FSharp.Core.Operators.DefaultArg(_this.Label.iconOption, string.Empty);
            }
        }

        public bool HasIcon
        {
            get
            {
                MenuItem _this = this;
                // Tests only whether the option is Some. An icon given as an empty string still
                // counts, so HasIcon and a non-empty Icon are not the same test.
                return _this.Label.iconOption != null;
            }
        }

        /// <summary>
        /// Same test as IsToggleMenu: toggle entries are the only checkable case.
        /// </summary>
        public bool IsCheckable
        {
            get
            {
                return Tag == 1;
            }
        }

        /// <summary>
        /// Returns the stored reactive for toggles, so reads and writes go to the shared state.
        /// </summary>
        public IReactive<bool> IsChecked
        {
            get
            {
                if (Tag == 1)
                {
                    MenuItem.ToggleMenu _source = (MenuItem.ToggleMenu)this;
                    return _source.isChecked;
                }

                // Non-toggles get a new false reactive on each read. Nothing keeps it, so a value
                // written to it is gone by the next read.
                return new Reactive<bool>(false);
            }
        }

        /// <summary>
        /// Null for every case except a command, toggles included. A toggle's command exists only
        /// inside the KeyBinding that TryGetKeyBinding builds.
        /// </summary>
        public ICommand Command
        {
            get
            {
                if (Tag == 0)
                {
                    MenuItem.CommandMenu _source = (MenuItem.CommandMenu)this;
                    return _source.command;
                }

                return null;
            }
        }

        /// <summary>
        /// Only command and toggle entries carry a shortcut. The other cases return null, which is
        /// how FSharpOption represents None.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> ShortcutKey
        {
            get
            {
                switch (Tag) 
                { 
                    case 0 : 
                        {
                            MenuItem.CommandMenu _source = (MenuItem.CommandMenu)this;
                            return _source.shortcutKey;
                        }
                    case 1 : 
                        {
                            MenuItem.ToggleMenu _source = (MenuItem.ToggleMenu)this;
                            return _source.shortcutKey;
                        }
                    default : 
                        return null;
                }
            }
        }

        /// <summary>
        /// Folders return their stored sequence and inspect entries compute theirs. Every other
        /// case gets an empty sequence rather than null, so callers can enumerate without a null
        /// check.
        /// </summary>
        public IEnumerable<MenuItem> Items
        {
            get
            {
                switch (Tag) 
                { 
                    case 2 : 
                        {
                            MenuItem.FolderMenu _source = (MenuItem.FolderMenu)this;
                            return _source.items;
                        }
                    case 3 : 
                        {
                            MenuItem.InspectMenu _source = (MenuItem.InspectMenu)this;
                            object target = _source.target;
                            global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Collections.FSharpList<MenuItem>> menuFactory = _source.menuFactory;
                            // The namespace-level MoNo.Studio.InspectMenu is a different type from
                            // the nested MenuItem.InspectMenu case class. Its collect receives the
                            // factory and target, so the factory runs again on every read of
                            // Items.
                            return global::MoNo.Studio.InspectMenu.collect(menuFactory, target);
                        }
                    default : 
                        return global::Microsoft.FSharp.Collections.SeqModule.Empty<MenuItem>();
                }
            }
        }

        /// <summary>
        /// Null when there is no shortcut. Tooltip tests for that null to decide whether to append
        /// the gesture.
        /// </summary>
        public string InputGestureText
        {
            get
            {
                MenuItem _this = this;
                // Modifiers first, then the key, in the form a menu shows: Key.S with
                // ModifierKeys.Control gives "Ctrl+S", Key.Delete alone gives "Del". With no
                // shortcut the option maps to None and ToObj turns that into null.
                return global::Microsoft.FSharp.Core.OptionModule.ToObj(global::Microsoft.FSharp.Core.OptionModule.Map(new global::ConverterHolders.MenuBuilder.KeyGestureFormatter(), _this.ShortcutKey));
            }
        }

        public string Tooltip
        {
            get
            {
                MenuItem _this = this;
                // An explicit tooltip wins over the caption. For example, caption "Open" with no
                // tooltip and no shortcut yields "Open" unchanged.
                string Text = global::Microsoft.FSharp.Core.Operators.DefaultArg(_this.Label.tooltipOption, _this.Label.captionText);
                // string.Equals with null is true only when the gesture text is null, which is the
                // no-shortcut case.
                if (string.Equals(_this.InputGestureText, null))
                {
                    return Text;
                }

                // Appends the gesture in brackets. For example, the caption "Save" with Ctrl+S
                // gives "Save [Ctrl+S]".
                global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> format = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(global::Microsoft.FSharp.Core.FSharpFunc<string, string>.FromConverter(s => 
                  s), new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>, global::Microsoft.FSharp.Core.Unit, string, string, System.Tuple<string, string>>("%s [%s]"));
                // InputGestureText is evaluated a second time here, so the shortcut is formatted
                // twice per Tooltip read.
                return global::Microsoft.FSharp.Core.FSharpFunc<string, string>.InvokeFast(format, Text, _this.InputGestureText);
            }
        }

        /// <summary>
        /// Returns Some binding for a command or toggle that has a shortcut and null (None)
        /// otherwise. The tuple's Item1 is the key and Item2 the modifiers, and WPF's KeyBinding
        /// constructor takes command, key and modifiers in that order.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpOption<KeyBinding> TryGetKeyBinding()
        {
            switch (Tag) 
            { 
                case 0 : 
                    {
                        MenuItem.CommandMenu _source = (MenuItem.CommandMenu)this;
                        // A null option is None. Without a shortcut the break falls through to the
                        // final null return.
                        if (_source.shortcutKey != null)
                        {
                            global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> shortcut = _source.shortcutKey;
                            global::System.Windows.Input.ModifierKeys keys = shortcut.Value.Item2;
                            global::System.Windows.Input.Key key = shortcut.Value.Item1;
                            ICommand command = _source.command;
                            // Binds the entry's own command object, so the shortcut and the menu
                            // entry invoke the same ICommand.
                            return global::Microsoft.FSharp.Core.FSharpOption<KeyBinding>.Some(new KeyBinding(command, key, keys));
                        }

                        break;
                    }
                case 1 : 
                    {
                        MenuItem.ToggleMenu _source = (MenuItem.ToggleMenu)this;
                        if (_source.shortcutKey != null)
                        {
                            global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> shortcut = _source.shortcutKey;
                            IReactive<bool> isChecked = _source.isChecked;
                            global::System.Windows.Input.ModifierKeys keys = shortcut.Value.Item2;
                            global::System.Windows.Input.Key key = shortcut.Value.Item1;
                            // Each call builds a new ToggleCommand around the same isChecked. Two
                            // calls give two bindings that both flip the one shared value.
                            ICommand command = new ToggleCommand(isChecked);
                            return global::Microsoft.FSharp.Core.FSharpOption<KeyBinding>.Some(new KeyBinding(command, key, keys));
                        }

                        break;
                    }
            }

            // Reached for folders, inspect entries, separators, and commands or toggles without a
            // shortcut.
            return null;
        }

        /// <summary>
        /// Wraps the bare key tuple in Some, so the entry always has a shortcut.
        /// </summary>
        public static MenuItem New(MenuLabel label, ICommand command, global::System.Tuple<Key, ModifierKeys> key)
        {
            return NewCommandMenu(label, command, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>>.Some(key));
        }

        /// <summary>
        /// Passes null for the option, giving an entry with no shortcut.
        /// </summary>
        public static MenuItem New(MenuLabel label, ICommand command)
        {
            return NewCommandMenu(label, command, null);
        }

        /// <summary>
        /// Like the command overloads: the tuple form wraps the key in Some.
        /// </summary>
        public static MenuItem Toggle(MenuLabel label, IReactive<bool> isChecked, global::System.Tuple<Key, ModifierKeys> key)
        {
            return NewToggleMenu(label, isChecked, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>>.Some(key));
        }

        /// <summary>
        /// Null here means None, so the toggle has no shortcut and TryGetKeyBinding returns None
        /// for it.
        /// </summary>
        public static MenuItem Toggle(MenuLabel label, IReactive<bool> isChecked)
        {
            return NewToggleMenu(label, isChecked, null);
        }

        /// <summary>
        /// Uses an already built label; the string overload below builds one from parts.
        /// </summary>
        public static MenuItem Folder(MenuLabel label, IEnumerable<MenuItem> items)
        {
            return NewFolderMenu(label, items);
        }

        /// <summary>
        /// Builds the MenuLabel from caption, icon and tooltip. F# callers may omit the
        /// [OptionalArgument] parameters, while C# callers pass an FSharpOption or null for each
        /// one.
        /// </summary>
        public static MenuItem New(string caption, ICommand command, [global::Microsoft.FSharp.Core.OptionalArgument] global::Microsoft.FSharp.Core.FSharpOption<string> icon, [global::Microsoft.FSharp.Core.OptionalArgument] global::Microsoft.FSharp.Core.FSharpOption<string> tooltip, [global::Microsoft.FSharp.Core.OptionalArgument] global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> key)
        {
            return NewCommandMenu(new MenuLabel(caption, icon, tooltip), command, key);
        }

        /// <summary>
        /// The toggle parameter becomes the entry's isChecked reactive and is stored by reference.
        /// </summary>
        public static MenuItem Toggle(string caption, IReactive<bool> toggle, [global::Microsoft.FSharp.Core.OptionalArgument] global::Microsoft.FSharp.Core.FSharpOption<string> icon, [global::Microsoft.FSharp.Core.OptionalArgument] global::Microsoft.FSharp.Core.FSharpOption<string> tooltip, [global::Microsoft.FSharp.Core.OptionalArgument] global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> key)
        {
            return NewToggleMenu(new MenuLabel(caption, icon, tooltip), toggle, key);
        }

        /// <summary>
        /// Folders take no shortcut, so only icon and tooltip are optional here.
        /// </summary>
        public static MenuItem Folder(string caption, IEnumerable<MenuItem> items, [global::Microsoft.FSharp.Core.OptionalArgument] global::Microsoft.FSharp.Core.FSharpOption<string> icon, [global::Microsoft.FSharp.Core.OptionalArgument] global::Microsoft.FSharp.Core.FSharpOption<string> tooltip)
        {
            return NewFolderMenu(new MenuLabel(caption, icon, tooltip), items);
        }

        /// <summary>
        /// Splits items into groups keyed by label, keeping groups in the order their labels first
        /// appear and items in input order within each group.
        /// </summary>
        internal static IEnumerable<global::System.Tuple<MenuLabel, IEnumerable<MenuItem>>> GroupBy(IEnumerable<MenuItem> items)
        {
            // group maps a label to its index in itemGroups, and labels records first-seen order.
            // Both lists grow together, so position i in labels always matches position i in
            // itemGroups. Dictionary uses MenuLabel's Equals and GetHashCode, so that equality
            // decides which items merge.
            global::System.Collections.Generic.Dictionary<MenuLabel, int> group = new System.Collections.Generic.Dictionary<MenuLabel, int>();
            global::System.Collections.Generic.List<MenuLabel> labels = new List<MenuLabel>();
            global::System.Collections.Generic.List<global::System.Collections.Generic.List<MenuItem>> itemGroups = new global::System.Collections.Generic.List<global::System.Collections.Generic.List<MenuItem>>();
            // Iterate runs immediately, so all three collections are filled before the method
            // returns. Only the final Map is lazy.
            global::Microsoft.FSharp.Collections.SeqModule.Iterate(global::Microsoft.FSharp.Core.FSharpFunc<MenuItem, global::Microsoft.FSharp.Core.Unit>.FromConverter(menuItem => 
              {
                 MenuLabel label = menuItem.Label;
                 // Items whose label is null are dropped rather than forming a group.
                 if ((object)label != null)
                 {
                     // Example: items A(x), B(y), C(x). A creates group 0 for x and B creates
                     // group 1 for y. C finds x at index 0, giving [[A, C], [B]] and the result
                     // pairs (x, [A, C]) and (y, [B]).
                     if (group.ContainsKey(label))
                     {
                         itemGroups[group[label]].Add(menuItem);
                     }
                     else
                     {
                         itemGroups.Add(new global::System.Collections.Generic.List<MenuItem>());
                         // Count - 1 is the index of the list just appended, recorded before the
                         // item is added to it.
                         group[label] = itemGroups.Count - 1;
                         labels.Add(label);
                         itemGroups[itemGroups.Count - 1].Add(menuItem);
                     }
                 }
                 // Null is the runtime form of F# unit, which the iteration callback must return.
                 return null;
              }), items);
            // Zip pairs labels and groups by position, and both lists always have equal length.
            // Map only widens each List to IEnumerable.
            return global::Microsoft.FSharp.Collections.SeqModule.Map(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MenuLabel, global::System.Collections.Generic.List<MenuItem>>, global::System.Tuple<MenuLabel, IEnumerable<MenuItem>>>.FromConverter(pair => 
              new global::System.Tuple<MenuLabel, IEnumerable<MenuItem>>(pair.Item1, pair.Item2)), global::Microsoft.FSharp.Collections.SeqModule.Zip(labels, itemGroups));
        }

        /// <summary>
        /// Merges entries by label, keeping the order in which each label first appears: folders
        /// with one label become one folder holding all their children (normalized in turn), and
        /// of other entries with one label only the first is kept. Separators always stay. A
        /// folder left with no children is dropped. Empty input gives an empty result.
        /// </summary>
        public static IEnumerable<MenuItem> Normalize(IEnumerable<MenuItem> items)
        {
            // Same three-part scheme as GroupBy: label-to-index map, first-seen label order and
            // per-label lists. Here MenuGrouper receives all three and fills them as Iterate feeds
            // it items.
            global::System.Collections.Generic.Dictionary<MenuLabel, int> indexByLabel = new global::System.Collections.Generic.Dictionary<MenuLabel, int>();
            global::System.Collections.Generic.List<MenuLabel> labels = new global::System.Collections.Generic.List<MenuLabel>();
            global::System.Collections.Generic.List<global::System.Collections.Generic.List<MenuItem>> list = new global::System.Collections.Generic.List<global::System.Collections.Generic.List<MenuItem>>();
            // Runs eagerly, so the grouping is complete before the pipeline below reads the lists.
            global::Microsoft.FSharp.Collections.SeqModule.Iterate(new global::ConverterHolders.MenuBuilder.MenuGrouper(indexByLabel, labels, list), items);
            // Zip pairs each label with its list, and LabelSequenceMapper turns each pair into a
            // label and item sequence. FolderNormalizer maps that pair to an F# list of entries,
            // and Collect concatenates those lists. ToList forces the whole chain, so the result
            // is a finished FSharpList that repeated enumeration does not recompute.
            return global::Microsoft.FSharp.Collections.SeqModule.ToList(global::Microsoft.FSharp.Collections.SeqModule.Collect<global::System.Tuple<MenuLabel, IEnumerable<MenuItem>>, global::Microsoft.FSharp.Collections.FSharpList<MenuItem>, MenuItem>(new global::ConverterHolders.MenuBuilder.FolderNormalizer(),
                global::Microsoft.FSharp.Collections.SeqModule.Map(new global::ConverterHolders.MenuBuilder.LabelSequenceMapper(), global::Microsoft.FSharp.Collections.SeqModule.Zip(labels, list))));
        }

        /// <summary>
        /// Adapts a toggle's reactive bool to ICommand so that TryGetKeyBinding can bind it to a
        /// shortcut.
        /// </summary>
        private sealed class ToggleCommand : ICommand
        {
            /// <summary>
            /// Held by reference, so Execute changes the value the owning toggle exposes through
            /// IsChecked.
            /// </summary>
            private readonly IReactive<bool> isChecked;

            public ToggleCommand(IReactive<bool> isChecked)
            {
                this.isChecked = isChecked;
            }

            /// <summary>
            /// Both accessors discard the handler, so subscribers are never notified. That matches
            /// CanExecute, whose answer never changes.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            /// <summary>
            /// Always executable regardless of parameter. Whether a write happens is decided inside
            /// Execute.
            /// </summary>
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                // Reads the value, then writes its negation. Two concurrent executions could both
                // read the same value. A read-only toggle is left as it is.
                IRefW<bool> writable = isChecked as IRefW<bool>;
                if (writable != null)
                    writable.Val = !writable.Val;
            }
        }

        /// <summary>
        /// Case class for tag 0. Its fields are readonly and set only by the internal constructor,
        /// and the base Label, Command and ShortcutKey properties read them directly after a cast.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(CommandMenuProxy))]
        public class CommandMenu : MenuItem
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly MenuLabel label;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly ICommand command;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> shortcutKey;

            /// <summary>
            /// Passes tag 0 to the base. The base switches cast to this class on that tag, so the
            /// two must agree.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CommandMenu(MenuLabel label, ICommand command, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> shortcutKey) : 
                base(0)
            {
                this.label = label;
                this.command = command;
                this.shortcutKey = shortcutKey;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MenuLabel Label
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return label;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public ICommand Command
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return command;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> ShortcutKey
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return shortcutKey;
                }
            }
        }

        /// <summary>
        /// Case class for tag 1. It holds the label, the shared checked-state reactive and an
        /// optional shortcut, all readonly.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(ToggleMenuProxy))]
        public class ToggleMenu : MenuItem
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly MenuLabel label;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly IReactive<bool> isChecked;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> shortcutKey;

            /// <summary>
            /// Passes tag 1, which the base Label, IsChecked, ShortcutKey and TryGetKeyBinding
            /// switches rely on when they cast to this class.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ToggleMenu(MenuLabel label, IReactive<bool> isChecked, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> shortcutKey) : 
                base(1)
            {
                this.label = label;
                this.isChecked = isChecked;
                this.shortcutKey = shortcutKey;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MenuLabel Label
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return label;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public IReactive<bool> IsChecked
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return isChecked;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> ShortcutKey
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return shortcutKey;
                }
            }
        }

        /// <summary>
        /// Case class for tag 2. Holds a label and the child sequence exactly as supplied.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(FolderMenuProxy))]
        public class FolderMenu : MenuItem
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly MenuLabel label;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly IEnumerable<MenuItem> items;

            /// <summary>
            /// Passes tag 2, the value on which the base Label and Items switches cast here.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FolderMenu(MenuLabel label, IEnumerable<MenuItem> items) : 
                base(2)
            {
                this.label = label;
                this.items = items;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MenuLabel Label
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return label;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public IEnumerable<MenuItem> Items
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return items;
                }
            }
        }

        /// <summary>
        /// Case class for tag 3. Stores a target object and a factory that maps it to child entries
        /// instead of storing the children.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(InspectMenuProxy))]
        public class InspectMenu : MenuItem
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly MenuLabel label;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly object target;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Collections.FSharpList<MenuItem>> menuFactory;

            /// <summary>
            /// Passes tag 3, on which the base Label and Items switches cast here.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InspectMenu(MenuLabel label, object target, global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Collections.FSharpList<MenuItem>> menuFactory) : 
                base(3)
            {
                this.label = label;
                this.target = target;
                this.menuFactory = menuFactory;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MenuLabel Label
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return label;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public object Target
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return target;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Collections.FSharpList<MenuItem>> MenuFactory
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return menuFactory;
                }
            }
        }

        /// <summary>
        /// Named by the DebuggerTypeProxy attribute on CommandMenu, so the debugger shows these
        /// properties in place of the object's own members. It reads the case's internal fields
        /// directly.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class CommandMenuProxy
        {
            /// <summary>
            /// The inspected case instance, set once by the constructor.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal MenuItem.CommandMenu _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public CommandMenuProxy(MenuItem.CommandMenu obj)
            {
                this._obj = obj;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MenuLabel Label
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.label;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public ICommand Command
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.command;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> ShortcutKey
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.shortcutKey;
                }
            }
        }

        /// <summary>
        /// Debugger view for ToggleMenu, showing its label, checked-state reactive and shortcut.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class ToggleMenuProxy
        {
            /// <summary>
            /// The inspected toggle, whose fields the properties below read directly.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal MenuItem.ToggleMenu _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public ToggleMenuProxy(MenuItem.ToggleMenu obj)
            {
                this._obj = obj;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MenuLabel Label
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.label;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public IReactive<bool> IsChecked
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.isChecked;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<Key, ModifierKeys>> ShortcutKey
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.shortcutKey;
                }
            }
        }

        /// <summary>
        /// Debugger view for FolderMenu. Expanding Items in the debugger enumerates the stored
        /// sequence.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class FolderMenuProxy
        {
            /// <summary>
            /// The inspected folder instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal MenuItem.FolderMenu _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public FolderMenuProxy(MenuItem.FolderMenu obj)
            {
                this._obj = obj;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MenuLabel Label
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.label;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public IEnumerable<MenuItem> Items
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.items;
                }
            }
        }

        /// <summary>
        /// Debugger view for InspectMenu. It shows the target and factory but not the children,
        /// which appear only when the base Items runs the factory.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class InspectMenuProxy
        {
            /// <summary>
            /// The inspected entry, whose internal fields the properties below return.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal MenuItem.InspectMenu _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            public InspectMenuProxy(MenuItem.InspectMenu obj)
            {
                this._obj = obj;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MenuLabel Label
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.label;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public object Target
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.target;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Collections.FSharpList<MenuItem>> MenuFactory
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.menuFactory;
                }
            }
        }
    }
}
