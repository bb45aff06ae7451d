/*
 * Model for a scene graph dialog: the entries it lists, an export command, and context menu items
 * built for a given sequence of entries.
 */
namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface ISceneGraphDialogModel {
        System.Collections.Generic.IEnumerable<MoNo.Wpf.Entry> Entries { get; }
        System.Windows.Input.ICommand ExportCommand { get; }
        Microsoft.FSharp.Collections.FSharpList<MoNo.Studio.MenuItem> CreateContextMenuItems(System.Collections.Generic.IEnumerable<MoNo.Wpf.Entry> entries);
    }
}
