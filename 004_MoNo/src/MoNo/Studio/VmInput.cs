namespace MoNo.Studio {
    [Microsoft.FSharp.Core.AbstractClassAttribute, Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), System.Serializable]
    public abstract class VmInput {
        internal System.String caption;

        protected VmInput(string caption) {
            this.caption = caption;
        }

        /// <summary>
        /// The label the input dialog shows beside the input.
        /// </summary>
        public string Caption {
            get { return caption; }
        }
    }
}
