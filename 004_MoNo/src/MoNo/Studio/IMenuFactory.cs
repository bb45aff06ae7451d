/*
 * Builds menu items from the application context alone, unlike IContextMenuFactory, which also
 * takes entries.
 */
namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IMenuFactory {
        Microsoft.FSharp.Collections.FSharpList<MoNo.Studio.MenuItem> CreateMenuItems(MoNo.Wpf.ApplicationContext context);
    }
}
