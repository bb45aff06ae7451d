/*
 * Import contract: a caption and file filters, plus TryImport reading a path into a Progress whose
 * result may be no entry.
 */
namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IFileImporter {
        string Caption { get; }
        Microsoft.FSharp.Collections.FSharpList<string> FileFilters { get; }
        Progress<Microsoft.FSharp.Core.FSharpOption<Snapshot.Entry>> TryImport(string path);
    }
}
