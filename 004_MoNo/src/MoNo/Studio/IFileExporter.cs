/*
 * Export contract: a caption and file filters, plus Export writing a scene graph to a path and
 * returning a Progress.
 */
namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IFileExporter {
        string Caption { get; }
        Microsoft.FSharp.Collections.FSharpList<string> FileFilters { get; }
        Progress<Microsoft.FSharp.Core.Unit> Export(Snapshot.SceneGraph doc, string path);
    }
}
