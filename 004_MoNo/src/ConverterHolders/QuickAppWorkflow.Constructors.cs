/*
 * Constructors for the seven closure classes of QuickAppWorkflow. Each one only stores what it
 * captures. The snapshot step keeps the model. The import and export steps keep the context, plus
 * the file path or the list of importers or exporters where the step needs them.
 */
using Microsoft.FSharp.Collections;
using MoNo.Studio;
namespace ConverterHolders
{
  /// <summary>
  /// The rest of QuickAppWorkflow: the constructors of the closures that capture the model or the
  /// context.
  /// </summary>
  internal static partial class QuickAppWorkflow
  {
    internal partial class SnapshotEntriesAsync
    {
        internal SnapshotEntriesAsync(QuickAppModel @this) { this.@this = @this; }
    }

    internal partial class AddEntryToDocument
    {
        internal AddEntryToDocument(QuickAppContext @this) { this.@this = @this; }
    }

    internal partial class ImportResultHandler
    {
        internal ImportResultHandler(QuickAppContext @this) { this.@this = @this; }
    }

    internal partial class ImporterTryImport
    {
        /// <summary>
        /// Stores the path together with the context, so the closure can be called later with no
        /// other argument that names the file.
        /// </summary>
        internal ImporterTryImport(QuickAppContext @this, string path) { this.@this = @this; this.path = path; }
    }

    internal partial class ExtensionImportDispatcher
    {
        /// <summary>
        /// Stores the list of importers passed in; later changes elsewhere do not reach it, because
        /// an F# list cannot be changed.
        /// </summary>
        internal ExtensionImportDispatcher(QuickAppContext @this, FSharpList<IFileImporter> importers) { this.@this = @this; this.importers = importers; }
    }

    internal partial class ExportEntriesTask
    {
        internal ExportEntriesTask(QuickAppContext @this, string path) { this.@this = @this; this.path = path; }
    }

    internal partial class ExportFileDispatcher
    {
        internal ExportFileDispatcher(QuickAppContext @this, FSharpList<IFileExporter> exporters) { this.@this = @this; this.exporters = exporters; }
    }

  }
}
