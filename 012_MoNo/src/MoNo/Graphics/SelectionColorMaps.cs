namespace MoNo.Graphics
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Microsoft.FSharp.Core;
	using MoNo;
	using MoNo.OpenGL;
	using static MoNo.OpenGL.MGL;
	using Microsoft.FSharp.Collections;

	[Serializable]
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public class SelectionColorMaps : IDisposable
	{
        internal FSharpFunc<IView,SelectionColorMap> drawSelectionColorMap;
        internal Dictionary<IView,SelectionColorMap> colorMaps;
        internal List<IDisposable> disposables;
        
        /// <summary>
        /// Disposes every registered item in list order; the disposables list must not be null, and
        /// an item that throws stops the rest from being disposed.
        /// </summary>
        void IDisposable.Dispose() {
            var diss = this.disposables;
            foreach(var x in diss)
              x.Dispose();
        }
	}
}
