namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), System.Serializable]
    public class VmInputDialog : MoNo.Wpf.IDialogModel {
        internal Microsoft.FSharp.Collections.FSharpList<MoNo.Studio.VmInput> items;
        internal System.Boolean result;

        public VmInputDialog(Microsoft.FSharp.Collections.FSharpList<MoNo.Studio.VmInput> items) {
            this.items = items;
        }

        /// <summary>
        /// The inputs, in the order the dialog lists them.
        /// </summary>
        public Microsoft.FSharp.Collections.FSharpList<MoNo.Studio.VmInput> InputItems {
            get { return items; }
        }

        /// <summary>
        /// Called by the dialog's OK button; a dialog closed any other way keeps the result false.
        /// </summary>
        public void Ok() {
            result = true;
        }

        bool MoNo.Wpf.IDialogModel.DialogResult {
            get { return result; }
        }
    }
}
