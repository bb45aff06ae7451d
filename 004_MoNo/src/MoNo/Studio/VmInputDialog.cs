namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), System.Serializable]
    public class VmInputDialog : MoNo.Wpf.IDialogModel {
        internal Microsoft.FSharp.Collections.FSharpList<MoNo.Studio.VmInput> items;
        internal System.Boolean result;
    }
}
