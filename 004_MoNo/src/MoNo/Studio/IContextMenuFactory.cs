/*
 * Contract for building menu items for a set of entries within an application context.
 */
namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IContextMenuFactory {
        Microsoft.FSharp.Collections.FSharpList<MoNo.Studio.MenuItem> CreateMenuItems(MoNo.Wpf.Entry[] entries, MoNo.Wpf.ApplicationContext context);
    }
}
