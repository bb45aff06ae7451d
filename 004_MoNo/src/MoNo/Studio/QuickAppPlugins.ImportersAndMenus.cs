/*
 * Each of the four file importers sets its caption and file filters in its constructor from the
 * matching entry of Formats, and exposes them through explicit IFileImporter properties.
 * ObjectExportWriter gets its Invoke body here. Three cloud context menus are declared, differing
 * only in point type. Their MEF Export attributes let composition collect them as
 * IContextMenuFactory.
 */
using System.ComponentModel.Composition;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MoNo.Studio
{
    /// <summary>
    /// The rest of QuickAppPlugins: each importer's caption and file filters, from the format
    /// descriptions; the writer of the object export; the exported cloud menus.
    /// </summary>
    internal static partial class QuickAppPlugins
    {
        internal partial class MonoImporter
        {
            /// <summary>
            /// The caption and filters are read from Formats once, when the importer is made; the
            /// interface getters below return these stored values.
            /// </summary>
            public MonoImporter()
            {
                DisplayName = Formats.MoNo.Caption;
                FileFilters2 = Formats.MoNo.Filters;
            }

            /// <summary>
            /// Explicit implementations: callers reach these values only through an IFileImporter
            /// reference, while the class keeps its own field names.
            /// </summary>
            string IFileImporter.Caption { get { return DisplayName; } }

            FSharpList<string> IFileImporter.FileFilters { get { return FileFilters2; } }
        }

        internal partial class STLImporter
        {
            /// <summary>
            /// Same pattern as MonoImporter; each importer uses its own numbered filters field,
            /// FileFilters5 here.
            /// </summary>
            public STLImporter()
            {
                DisplayName = Formats.STL.Caption;
                FileFilters5 = Formats.STL.Filters;
            }

            string IFileImporter.Caption { get { return DisplayName; } }

            FSharpList<string> IFileImporter.FileFilters { get { return FileFilters5; } }
        }

        internal partial class OBJImporter
        {
            public OBJImporter()
            {
                DisplayName = Formats.OBJ.Caption;
                FileFilters3 = Formats.OBJ.Filters;
            }

            string IFileImporter.Caption { get { return DisplayName; } }

            FSharpList<string> IFileImporter.FileFilters { get { return FileFilters3; } }
        }

        internal partial class OffImporter
        {
            public OffImporter()
            {
                DisplayName = Formats.OFF.Caption;
                FileFilters4 = Formats.OFF.Filters;
            }

            string IFileImporter.Caption { get { return DisplayName; } }

            FSharpList<string> IFileImporter.FileFilters { get { return FileFilters4; } }
        }

        internal partial class ObjectExportWriter
        {
            /// <summary>
            /// Writes the object as a document of its own to the path.
            /// </summary>
            public override Progress<Unit> Invoke(string path)
            {
                // Writes only the captured target, through the same routine SceneDataExporter uses
                // for the whole document, so the object is saved in the same format a document is.
                return MoNo.IO.Serialization.WriteDocumentProgressive(path, target);
            }
        }

        /// <summary>
        /// These classes add nothing to CloudMenuFactory except the point type; the Export
        /// attribute is what makes them available as context menus.
        /// </summary>
        [Export(typeof(IContextMenuFactory))]
        internal class Cloud3fMenu : CloudMenuFactory<Point3f>
        {
        }

        [Export(typeof(IContextMenuFactory))]
        internal class CloudNormal3dMenu : CloudMenuFactory<PointNormal3d>
        {
        }

        [Export(typeof(IContextMenuFactory))]
        internal class CloudNormal3fMenu : CloudMenuFactory<PointNormal3f>
        {
        }
    }
}
