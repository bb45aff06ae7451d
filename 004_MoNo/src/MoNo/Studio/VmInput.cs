namespace MoNo.Studio {
    [Microsoft.FSharp.Core.AbstractClassAttribute, Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), System.Serializable]
    public abstract class VmInput {
        internal System.String caption;
    }
}
