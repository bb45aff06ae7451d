namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), System.Serializable]
    public class StudioAppModel<doc> : StudioAppModelBase {
        internal System.Func<doc> newEmptyDocument;
        internal ReactiveMemorable<doc> document;
        internal int SelectedIndex;
    }
}
