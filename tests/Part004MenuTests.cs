/*
 * Tests how studio menus are assembled: MenuItem.Normalize merges top-level folders with the same
 * label, keeps the first command of a caption and drops folders left empty. A key gesture becomes
 * the text shown beside a command and in its tooltip. Private helpers build F# lists and items
 * from plain captions.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using MoNo.Studio;
using Xunit;

namespace MoNo.Tests
{
    public class Part004MenuTests
    {
        /// <summary>
        /// Always executable and ignores CanExecuteChanged subscribers; separate instances let
        /// Assert.Same tell which command survived a merge.
        /// </summary>
        private class NoCommand : ICommand
        {
            public event EventHandler CanExecuteChanged { add { } remove { } }
            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter) { }
        }

        private static FSharpList<MenuItem> L(params MenuItem[] items) => ListModule.OfArray(items);
        private static MenuItem Folder(string caption, FSharpList<MenuItem> items) => MenuItem.Folder(MenuLabel.New(caption), items);
        private static MenuItem Command(string caption, ICommand command) => MenuItem.New(MenuLabel.New(caption), command);
        /// <summary>
        /// Gives the item a key and modifiers, from which its gesture text is built.
        /// </summary>
        private static MenuItem Command(string caption, Key key, ModifierKeys modifiers) => MenuItem.New(MenuLabel.New(caption), new NoCommand(), Tuple.Create(key, modifiers));

        [Fact]
        public void NormalizeMergesFoldersByLabelAndKeepsCommands()
        {
            ICommand open = new NoCommand(), plugin = new NoCommand(), other = new NoCommand();
            // Open appears in both File folders with different commands, so the test can see which
            // one Normalize keeps.
            var menus = MenuItem.Normalize(L(
                Folder("File", L(Command("Open", open), MenuItem.Separator)),
                Folder("View", L(Command("Fit", other))),
                Folder("File", L(Command("Import cloud", plugin), Command("Open", other))))).ToList();

            Assert.Equal(new[] { "File", "View" }, menus.Select(m => m.Caption));
            var file = menus[0].Items.ToList();
            // Children of both File folders, in first-seen order; the second "Open" is dropped.
            Assert.Equal(new[] { "Open", "", "Import cloud" }, file.Select(m => m.Caption));
            Assert.Same(open, file[0].Command);
            Assert.True(file[1].IsSeparator);
            Assert.Same(plugin, file[2].Command);
            // A folder whose children all vanish is dropped.
            Assert.Empty(MenuItem.Normalize(L(Folder("Empty", L()))));
        }

        [Fact]
        public void GestureTextPutsModifiersFirstInMenuForm()
        {
            var save = Command("Save", Key.S, ModifierKeys.Control);
            // Tooltip puts the gesture text in brackets after the caption.
            Assert.Equal("Ctrl+S", save.InputGestureText);
            Assert.Equal("Save [Ctrl+S]", save.Tooltip);
            Assert.Equal("Del", Command("Delete", Key.Delete, ModifierKeys.None).InputGestureText);
            // Modifiers come out as Alt, Shift, Ctrl however the flags are combined, and Key.D1
            // shows as the digit alone.
            Assert.Equal("Alt+Shift+Ctrl+1", Command("One", Key.D1, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt).InputGestureText);
            // Without a gesture the text is null, not empty.
            Assert.Null(Command("Plain", new NoCommand()).InputGestureText);
        }
    }
}
