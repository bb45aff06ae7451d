/*
 * Binds a texture for the duration of a draw: PreDraw binds it and applies the wrap and filter
 * fields, and PostDraw disposes the binding. Selection-mode draws skip binding. Because the fields
 * are applied on every bind, changing them takes effect at the next draw.
 */
using System.Drawing;
using MoNo.OpenGL;
using static MoNo.OpenGL.MGL;

namespace MoNo.Graphics
{
	public class TextureDecoration
		: IDecoration
	{
		public readonly IBitmapTextureObject Texture;
		ITextureBinding _binding;
		
		public TextureDecoration( IBitmapTextureObject texture ) {
			Texture = texture;
		}
		public TextureDecoration( Bitmap image )
			: this(MGL.CreateTextureObject(image)) { }
		/// <summary>
		/// Copies the image into a new Bitmap so the texture can be built through the Bitmap
		/// constructor.
		/// </summary>
		public TextureDecoration( System.Drawing.Image image )
			: this(new Bitmap(image)) { }
		
		public GLTextureFilter MinFilter = GLTextureFilter.LinearNeighboringPixel;
		public GLTextureFilter MagFilter = GLTextureFilter.LinearNeighboringPixel;
		public GLTextureWrap WrapS = GLTextureWrap.Repeat;
		public GLTextureWrap WrapT = GLTextureWrap.Repeat;

		#region IDecoration メンバ
		public void PreDraw(ISceneContext sc) {
			if( !sc.IsSelectionMode ) {
				_binding = Texture.Bind();
				_binding.SetTexWrapParams( WrapS, WrapT );
				_binding.SetTexFilterParams( MinFilter, MagFilter );
			}
		}
		public void PostDraw(ISceneContext sc) {
			if( _binding!=null )
				_binding.Dispose();
		}
		#endregion
	}
}
