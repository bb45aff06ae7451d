namespace MoNo.Studio {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType), System.Serializable]
    public abstract class StudioAppModel<doc> : StudioAppModelBase {
        internal System.Func<doc> newEmptyDocument;
        internal ReactiveMemorable<doc> document;
        internal int SelectedIndex;

        /// <summary>
        /// Starts with an empty document under a new undo history, made the active one; the
        /// document is referenced in that history, and each change of its age marks the model
        /// modified.
        /// </summary>
        protected StudioAppModel(System.Func<doc> newEmptyDocument) {
            this.newEmptyDocument = newEmptyDocument;
            MoNo.Core.History.ActiveHistory = new MoNo.Core.History();
            document = new ReactiveMemorable<doc>(newEmptyDocument());
            MoNo.Core.History.AddRef(document);
            Microsoft.FSharp.Control.EventModule.Add<System.EventArgs, System.EventHandler>(new ConverterHolders.StudioEventBindings.MarkModifiedHandler(this), Modified);
        }

        public ReactiveMemorable<doc> Document {
            get { return document; }
        }
    }
}
