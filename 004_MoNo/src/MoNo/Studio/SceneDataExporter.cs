/*
 * An MEF-exported IFileExporter with a fixed caption and the single filter *.mscn. It writes the
 * scene graph passed to Export to the given path through WriteDocumentProgressive.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MoNo.Studio
{
    /// <summary>
    /// Exports the document as scene data, the form Save As writes.
    /// </summary>
    [Serializable]
    [Export(typeof(IFileExporter))]
    internal class SceneDataExporter : IFileExporter
    {
        public string Caption
        {
            get { return "MoNo.RAIL Scene Data"; }
        }

        public FSharpList<string> FileFilters
        {
            // A one-item F# list, built again on every read.
            get { return FSharpList<string>.Cons("*.mscn", FSharpList<string>.Empty); }
        }

        public Progress<Unit> Export(Snapshot.SceneGraph doc, string path)
        {
            // The path is passed first and the document second, the order WriteDocumentProgressive
            // takes.
            return MoNo.IO.Serialization.WriteDocumentProgressive(path, doc);
        }
    }
}
