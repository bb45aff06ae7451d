/*
 * Records a display list, either by running an action between glNewList and glEndList or by
 * adopting an id from a factory. Rendering calls the list; disposal deletes it.
 */
using System;
using MoNo.OpenGL;

namespace MoNo.OpenGL.Impl
{
	class DisplayList : Renderer
	{
		readonly uint _id;

		public DisplayList(Action action)
		{
			_id = GL.glGenLists(1);
			GL.glNewList(_id, 0x1300u);
			try
			{
				action();
			}
			finally
			{
				// In a finally so that the list is closed even when the recording action throws.
				GL.glEndList();
			}
		}

		public DisplayList(Func<uint> createDisplayList)
		{
			_id = createDisplayList();
		}

		protected override void RenderImpl()
		{
			GL.glCallList(_id);
		}

		protected override Action DisposingAction
		{
			get { return () =>
			{
				GL.glDeleteLists(_id, 1);
			}; }
		}
	}
}
