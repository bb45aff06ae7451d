/*
 * Turns raw menu items into grouped, display-ready menus and supplies small function objects used
 * alongside them. MenuGrouper walks the items and appends each to a bucket in list, recording in
 * labels the label of each new bucket, so labels[i] always names list[i]. The shared dictionary
 * maps a label to its bucket index. LabelSequenceMapper then exposes each (label, bucket) pair as
 * a lazy sequence, and FolderNormalizer collapses a group into at most one merged folder plus one
 * plain item. KeyGestureFormatter builds shortcut text such as "Ctrl+S", and ToggleCommand flips a
 * reactive boolean.
 */
namespace ConverterHolders {
    static class MenuBuilder {
        /// <summary>
        /// Starts a bucket holding only item and appends it to list, adding item.Label to labels in
        /// the same step so both lists grow together and share indices. The caller decides whether
        /// the label is also registered for later lookups; this method never touches any
        /// dictionary.
        /// </summary>
        internal static void AddNewGroup(System.Collections.Generic.List<MoNo.Studio.MenuLabel> labels, System.Collections.Generic.List<System.Collections.Generic.List<MoNo.Studio.MenuItem>> list, MoNo.Studio.MenuItem item) { 
            System.Collections.Generic.List<MoNo.Studio.MenuItem> wp = new System.Collections.Generic.List<MoNo.Studio.MenuItem>();
            wp.Add(item);
            list.Add(wp);
            labels.Add(item.Label);
       }
       /// <summary>
       /// Projection that keeps only the text of a (modifier, text) pair; KeyGestureFormatter maps
       /// it over the pairs that survive ModifierFilter.
       /// </summary>
       [System.Serializable]
       internal class GestureTextSelector: Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.Windows.Input.ModifierKeys,string>,string>{
            public override string Invoke(System.Tuple<System.Windows.Input.ModifierKeys,string> tuple){
                 return tuple.Item2;
            }
       }
       /// <summary>
       /// Predicate over (modifier, text) pairs that holds when the pair's modifier shares at least
       /// one flag with the modifiers given at construction.
       /// </summary>
       [System.Serializable]
       internal class ModifierFilter: Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.Windows.Input.ModifierKeys,string>,bool>{
            public System.Windows.Input.ModifierKeys modifiers;
            internal ModifierFilter(System.Windows.Input.ModifierKeys modifiers) {
                this.modifiers = modifiers;
            }
            public override bool Invoke(System.Tuple<System.Windows.Input.ModifierKeys,string> tuple) {
                System.Windows.Input.ModifierKeys m = tuple.Item1;
                string s = tuple.Item2;
                // This is a bitwise test, not equality. With modifiers Control|Shift, the pair
                // (Shift, "Shift+") passes because the AND is Shift, while (Alt, "Alt+") fails
                // because the AND is None.
                return !((modifiers & m) == System.Windows.Input.ModifierKeys.None);
            }
       }
       /// <summary>
       /// Renders a (key, modifiers) pair as shortcut text: modifier prefixes first, then the key's
       /// display text.
       /// </summary>
       [System.Serializable]
       internal class KeyGestureFormatter: Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.Windows.Input.Key,System.Windows.Input.ModifierKeys>,string>{ 
            public override string Invoke(System.Tuple<System.Windows.Input.Key,System.Windows.Input.ModifierKeys> tuple) {
                System.Windows.Input.Key key = tuple.Item1;
                System.Windows.Input.ModifierKeys m = tuple.Item2;
                string tmp;
                // Symbol and digit keys get their printed character, arrow keys an arrow glyph and
                // Delete the short form "Del". The numpad Add and Subtract keys share "+" and "-"
                // with their main-keyboard counterparts.
                switch (key) {
                    case System.Windows.Input.Key.Left:
                       tmp = "←";
                       break;
                    case System.Windows.Input.Key.Up:
                       tmp = "↑";
                       break;
                    case System.Windows.Input.Key.Right:
                       tmp = "→";
                       break;
                    case System.Windows.Input.Key.Down:
                       tmp = "↓";
                       break;
                    case System.Windows.Input.Key.Delete:
                       tmp = "Del";
                       break;
                    case System.Windows.Input.Key.D0:
                       tmp = "0";
                       break;
                    case System.Windows.Input.Key.D1:
                       tmp = "1";
                       break;
                    case System.Windows.Input.Key.D2:
                       tmp = "2";
                       break;
                    case System.Windows.Input.Key.D3:
                       tmp = "3";
                       break;
                    case System.Windows.Input.Key.D4:
                       tmp = "4";
                       break;
                    case System.Windows.Input.Key.D5:
                       tmp = "5";
                       break;
                    case System.Windows.Input.Key.D6:
                       tmp = "6";
                       break;
                    case System.Windows.Input.Key.D7:
                       tmp = "7";
                       break;
                    case System.Windows.Input.Key.D8:
                       tmp = "8";
                       break;
                    case System.Windows.Input.Key.D9:
                       tmp = "9";
                       break;
                    case System.Windows.Input.Key.Add:
                    case System.Windows.Input.Key.OemPlus:
                       tmp = "+";
                       break;
                    case System.Windows.Input.Key.Subtract:
                    case System.Windows.Input.Key.OemMinus:
                       tmp = "-";
                       break;
                    case System.Windows.Input.Key.Divide:
                       tmp = "/";
                       break;
                    case System.Windows.Input.Key.OemSemicolon:
                       tmp = ";";
                       break;
                    case System.Windows.Input.Key.OemComma:
                       tmp = ",";
                       break;
                    case System.Windows.Input.Key.OemPeriod:
                       tmp = ".";
                       break;
                    case System.Windows.Input.Key.OemQuestion:
                       tmp = "?";
                       break;
                    case System.Windows.Input.Key.OemTilde:
                       tmp = "~";
                       break;
                    case System.Windows.Input.Key.OemOpenBrackets:
                       tmp = "[";
                       break;
                    case System.Windows.Input.Key.OemPipe:
                       tmp = "|";
                       break;
                    case System.Windows.Input.Key.OemCloseBrackets:
                       tmp = "]";
                       break;
                    case System.Windows.Input.Key.OemQuotes:
                       tmp = "'";
                       break;
                    // Any key not listed falls back to its enum name, so Key.S gives "S" and
                    // Key.F5 gives "F5".
                    default:
                       tmp = key.ToString();
                       break;
                }
                string s = tmp;
                // The prefix order comes from this list, not from the flags: Alt, then Shift, then
                // Ctrl, then Win, whatever order the modifiers were combined in.
                Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.Windows.Input.ModifierKeys,string>> fs = Microsoft.FSharp.Collections.ListModule.OfArray<System.Tuple<System.Windows.Input.ModifierKeys,string>>(new System.Tuple<System.Windows.Input.ModifierKeys,string>[] {
                    new System.Tuple<System.Windows.Input.ModifierKeys,string>(System.Windows.Input.ModifierKeys.Alt, "Alt+"),
                    new System.Tuple<System.Windows.Input.ModifierKeys,string>(System.Windows.Input.ModifierKeys.Shift, "Shift+"),
                    new System.Tuple<System.Windows.Input.ModifierKeys,string>(System.Windows.Input.ModifierKeys.Control, "Ctrl+"),
                    new System.Tuple<System.Windows.Input.ModifierKeys,string>(System.Windows.Input.ModifierKeys.Windows, "Win+")
                });
                Microsoft.FSharp.Collections.FSharpList<string> u = Microsoft.FSharp.Collections.ListModule.Map<System.Tuple<System.Windows.Input.ModifierKeys,string>,string>(new MenuBuilder.GestureTextSelector(), Microsoft.FSharp.Collections.ListModule.Filter<System.Tuple<System.Windows.Input.ModifierKeys,string>>(new MenuBuilder.ModifierFilter(m), fs));
                System.Collections.Generic.IEnumerable<string> v = u;
                // Prefixes join with no separator because each already ends in "+". Key.S with
                // Control|Shift gives "Shift+" and "Ctrl+", so the result is "Shift+Ctrl+S"; with
                // no modifiers it is just "S".
                return string.Join("", Microsoft.FSharp.Collections.SeqModule.ToArray<string>(v)) + s;
            }
       }
       /// <summary>
       /// Function that returns its argument unchanged.
       /// </summary>
       [System.Serializable]
       internal class StringIdentity: Microsoft.FSharp.Core.FSharpFunc<string,string> {
             public override string Invoke(string x) {
                 return x;
             }
       }
       /// <summary>
       /// Single-argument function that forwards each call to the wrapped Inner function and
       /// returns its result.
       /// </summary>
       [System.Serializable]
       internal class ComposedStringFunc: Microsoft.FSharp.Core.FSharpFunc<string,string> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string,string> Inner;
            internal ComposedStringFunc(Microsoft.FSharp.Core.FSharpFunc<string,string> inner) {
                this.Inner = inner;
            }
            public override string Invoke(string text) {
                return this.Inner.Invoke(text);
            }
       }
       /// <summary>
       /// Two-step string function. Applying it to the first string runs Outer on it and wraps the
       /// function Outer returns in a ComposedStringFunc, so the second argument ends up at that
       /// returned function.
       /// </summary>
       [System.Serializable]
       internal class CurriedStringFunc: Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>> Outer;
            internal CurriedStringFunc(Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>> outer) {
                this.Outer = outer;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string,string> Invoke(string text) {
                Microsoft.FSharp.Core.FSharpFunc<string,string> inner = this.Outer.Invoke(text);
                return new MenuBuilder.ComposedStringFunc(inner);
            }
       }
       /// <summary>
       /// Command bound to a reactive boolean; each Execute inverts its current value.
       /// </summary>
       [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure), System.Serializable, System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto), System.Runtime.CompilerServices.SpecialName]
       internal sealed class ToggleCommand: System.Windows.Input.ICommand {
           public MoNo.IReactive<bool> toggle;
            void System.Windows.Input.ICommand.Execute(object parameter) {
                MoNo.IReactiveW<bool> wr;
                // Only a writable reactive can be flipped; if toggle is null or not writable,
                // Execute does nothing.
                if ((wr = this.toggle as MoNo.IReactiveW<bool>) != null) {
                    MoNo.IReactiveW<bool> dev = wr;
                    ((MoNo.IRefW<bool>)dev).Val = !((MoNo.IRefW<bool>)dev).Val;
                }
            }
            /// <summary>
            /// The command is always enabled, so it never has a reason to raise CanExecuteChanged.
            /// </summary>
            bool System.Windows.Input.ICommand.CanExecute(object parameter) {
                return true;
            }
            /// <summary>
            /// Handlers are accepted and discarded; none is stored or ever called.
            /// </summary>
            event System.EventHandler System.Windows.Input.ICommand.CanExecuteChanged {
                 add {
                 }
                 remove {
                 }
            }
       }
       /// <summary>
       /// Grouping step called once per menu item, mutating the dictionary and the two lists it was
       /// built with. Items with the same label go into one bucket in first-seen order: A(label X),
       /// B(Y), C(X) gives list [[A, C], [B]] and labels [X, Y].
       /// </summary>
       [System.Serializable]
       internal class MenuGrouper: Microsoft.FSharp.Core.FSharpFunc<MoNo.Studio.MenuItem,Microsoft.FSharp.Core.Unit> {
           public System.Collections.Generic.Dictionary<MoNo.Studio.MenuLabel,int> IndexByLabel;
           public System.Collections.Generic.List<MoNo.Studio.MenuLabel> labels;
           public System.Collections.Generic.List<System.Collections.Generic.List<MoNo.Studio.MenuItem>> list;
           internal MenuGrouper(System.Collections.Generic.Dictionary<MoNo.Studio.MenuLabel,int> indexByLabel, System.Collections.Generic.List<MoNo.Studio.MenuLabel> labels, System.Collections.Generic.List<System.Collections.Generic.List<MoNo.Studio.MenuItem>> list) {
                this.IndexByLabel = indexByLabel;
                this.labels = labels;
                this.list = list;
           }
           public override Microsoft.FSharp.Core.Unit Invoke(MoNo.Studio.MenuItem item) {
                // Items with Tag 4 always get a bucket of their own and are never entered in
                // IndexByLabel. They neither join an existing group nor collect later items with
                // the same label, so labels may then hold that label twice.
                if (item.Tag == 4) {
                    MenuBuilder.AddNewGroup(this.labels, this.list, item);
                    // F# represents unit as null at runtime, so null is the unit result here.
                    return null;
                }
                else {
                   if (this.IndexByLabel.ContainsKey(item.Label)) {
                       this.list[this.IndexByLabel[item.Label]].Add(item);
                       return null;
                   }
                   else {
                      // The index is recorded before AddNewGroup because list.Count at this point
                      // is exactly the position the new bucket will take. Recording it afterwards
                      // would point one past it.
                      this.IndexByLabel.Add(item.Label, this.list.Count);
                      MenuBuilder.AddNewGroup(this.labels, this.list, item);
                      return null;
                   }
                }
           }
       }
       /// <summary>
       /// Returns the bucket itself each time it is invoked. Wrapped in Seq.delay, the list is
       /// fetched on each enumeration, so items added to the bucket later still show up.
       /// </summary>
       [System.Serializable]
       internal class ItemsSequence: Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem>> {
           public System.Collections.Generic.List<MoNo.Studio.MenuItem> items;
           internal ItemsSequence(System.Collections.Generic.List<MoNo.Studio.MenuItem> items) {
                this.items = items;
           }
           public override System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
                return this.items;
           }
       }
       /// <summary>
       /// Turns a (label, bucket) pair into (label, lazy sequence over that bucket), leaving the
       /// bucket list itself shared rather than copied.
       /// </summary>
       [System.Serializable]
       internal class LabelSequenceMapper: Microsoft.FSharp.Core.FSharpFunc<System.Tuple<MoNo.Studio.MenuLabel,System.Collections.Generic.List<MoNo.Studio.MenuItem>>,System.Tuple<MoNo.Studio.MenuLabel,System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem>>> {
           public override System.Tuple<MoNo.Studio.MenuLabel,System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem>> Invoke(System.Tuple<MoNo.Studio.MenuLabel,System.Collections.Generic.List<MoNo.Studio.MenuItem>> tuple) {
                MoNo.Studio.MenuLabel label = tuple.Item1;
                System.Collections.Generic.List<MoNo.Studio.MenuItem> items = tuple.Item2;
                return new System.Tuple<MoNo.Studio.MenuLabel, System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem>>(label, Microsoft.FSharp.Core.Operators.CreateSequence<MoNo.Studio.MenuItem>(Microsoft.FSharp.Collections.SeqModule.Delay<MoNo.Studio.MenuItem>(new MenuBuilder.ItemsSequence(items)))) ;
           }
       }
       /// <summary>
       /// Yields a folder item's children and nothing for any other item. Collecting with it over a
       /// group flattens the children of all its folders into one sequence.
       /// </summary>
       [System.Serializable]
       internal class FolderItemsSelector: Microsoft.FSharp.Core.FSharpFunc<MoNo.Studio.MenuItem,System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem>> {
           public override System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem> Invoke(MoNo.Studio.MenuItem item) {
                if (item.Tag == 2) {
                    return ((MoNo.Studio.MenuItem.FolderMenu)item).items;
                }
                else {
                    return Microsoft.FSharp.Collections.SeqModule.Empty<MoNo.Studio.MenuItem>();
                }
           }
       }
       /// <summary>
       /// Matches any item whose Tag is not 2, the tag FolderItemsSelector treats as a folder.
       /// </summary>
       [System.Serializable]
       internal class NonFolderFilter: Microsoft.FSharp.Core.FSharpFunc<MoNo.Studio.MenuItem,bool> {
           public override bool Invoke(MoNo.Studio.MenuItem item) {
                return item.Tag != 2;
           }
       }
       /// <summary>
       /// Reduces one group to a list of at most two items. The first is a folder under the group's
       /// label holding the merged children of every folder in the group; the second is the group's
       /// first non-folder item.
       /// </summary>
       [System.Serializable]
       internal class FolderNormalizer: Microsoft.FSharp.Core.FSharpFunc<System.Tuple<MoNo.Studio.MenuLabel,System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem>>,Microsoft.FSharp.Collections.FSharpList<MoNo.Studio.MenuItem>> {
           public override Microsoft.FSharp.Collections.FSharpList<MoNo.Studio.MenuItem> Invoke(System.Tuple<MoNo.Studio.MenuLabel,System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem>> tuple) {
                MoNo.Studio.MenuLabel label = tuple.Item1;
                System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem> items = tuple.Item2;
                Microsoft.FSharp.Core.FSharpOption<MoNo.Studio.MenuItem> fso;
                System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem> strs = MoNo.Studio.MenuItem.Normalize(Microsoft.FSharp.Collections.SeqModule.Collect<MoNo.Studio.MenuItem,System.Collections.Generic.IEnumerable<MoNo.Studio.MenuItem>,MoNo.Studio.MenuItem>(new MenuBuilder.FolderItemsSelector(), items));
                // An empty merged result produces no folder at all rather than an empty one.
                if (Microsoft.FSharp.Collections.SeqModule.IsEmpty<MoNo.Studio.MenuItem>(strs)) {
                    fso = null;
                }
                else {
                  fso = Microsoft.FSharp.Core.FSharpOption<MoNo.Studio.MenuItem>.Some(MoNo.Studio.MenuItem.NewFolderMenu(label, strs));
                }
                // Only the first non-folder item is kept. For a group [F1(a, b), k1, F2(c), k2],
                // the output is a folder with the group label over the normalized a, b, c,
                // followed by k1.
                Microsoft.FSharp.Core.FSharpOption<MoNo.Studio.MenuItem> fso_9527 = Microsoft.FSharp.Collections.SeqModule.TryFind<MoNo.Studio.MenuItem>(new MenuBuilder.NonFolderFilter(), items);
                return Microsoft.FSharp.Core.Operators.op_Append<MoNo.Studio.MenuItem>(Microsoft.FSharp.Core.OptionModule.ToList<MoNo.Studio.MenuItem>(fso), Microsoft.FSharp.Core.OptionModule.ToList<MoNo.Studio.MenuItem>(fso_9527));
           }
       }
    }
}
