/*
 * Keeps a framebuffer object handle together with its texture and renderbuffer attachments,
 * recorded per attachment point in two dictionaries. Attach calls reach GL at once only when this
 * framebuffer is currently bound; otherwise BindInternal applies the whole record on the next
 * bind. Bind returns an FboScope, whose static stack lets nested scopes rebind the outer
 * framebuffer when they end. Disposal deletes the framebuffer and the renderbuffers it records,
 * and disposes the textures still attached.
 */
using System;
using System.Collections.Generic;
using MoNo.OpenGL;

namespace MoNo.OpenGL.Impl
{
	unsafe class Framebuffer : Contextual, MGL.IFramebuffer
	{
		readonly uint _fbo;
		readonly Size2i _size;
		readonly Dictionary<GLAttachment, uint> _renbufs = new Dictionary<GLAttachment, uint>();
		readonly Dictionary<GLAttachment, MGL.ITexture> _textures = new Dictionary<GLAttachment, MGL.ITexture>();

		public Framebuffer(uint handle, Size2i size)
		{
			// The handle is created by the caller, but this object deletes it on disposal.
			if (!MGL.FBOIsAvailable)
				throw new Exception("グラフィックボードが Framebuffer-object に対応していません");
			_fbo = handle;
			_size = size;
		}

		protected override Action DisposingAction
		{
			get
			{
				return () =>
				{
					// The delete calls take a pointer, so each handle is copied into a local so
					// that its address can be taken.
					uint tex = _fbo;
					GL.glDeleteFramebuffers(1, &tex);
					foreach (uint tex2 in _renbufs.Values)
					{
						tex = tex2;
						GL.glDeleteRenderbuffers(1, &tex);
					}

					// Only textures still in the dictionary are disposed. Those removed by
					// DetachTexture, or replaced through SwapTexture, are left to the caller.
					foreach (var t in _textures.Values)
					{
						t.Dispose();
					}
					_renbufs.Clear();
					_textures.Clear();
				};
			}
		}

		public MGL.ITexture GetTexture(GLAttachment attachment)
		{
			MGL.ITexture tex;
			// A missing attachment point yields null here and 0 from GetRenderBuffer.
			return (_textures.TryGetValue(attachment, out tex)) ? tex : null;
		}

		public uint GetRenderBuffer(GLAttachment attachment)
		{
			uint tex;
			return (_renbufs.TryGetValue(attachment, out tex)) ? tex : 0;
		}

		public uint Handle { get { return _fbo; } }
		public Size2i Size { get { return _size; } }

		public void AttachTexture(GLAttachment attachment, MGL.ITexture texture)
		{
			SwapTexture(attachment, ref texture);
		}

		/// <summary>
		/// swap goes in holding the new texture and comes back holding the one it replaced, or
		/// null. For example, if Color0 holds A and the call passes B, the dictionary ends up with
		/// B and swap with A. AttachTexture drops that returned value.
		/// </summary>
		public void SwapTexture(GLAttachment attachment, ref MGL.ITexture swap)
		{
			var fresh = swap;
			_textures.TryGetValue(attachment, out swap);
			_textures[attachment] = fresh;
			if (IsBound) glFramebufferTexture2D(attachment, fresh);
		}

		public MGL.ITexture DetachTexture(GLAttachment attachment)
		{
			MGL.ITexture tex = null;
			// Detaching only edits the record; no GL call is made, even when this framebuffer is
			// bound.
			if (_textures.TryGetValue(attachment, out tex))
				_textures.Remove(attachment);
			return tex;
		}

		public MGL.ITexture AssignTexture(GLAttachment attachment, GLTextureType type)
		{
			// The new texture takes the framebuffer's size, so all attachments share one size.
			MGL.ITexture tex = MGL.GenTexture(type, Size);
			AttachTexture(attachment, tex);
			return tex;
		}

		public MGL.ITexture AssignTexture(GLAttachment attachment, GLTextureTarget target, GLTextureType type)
		{
			MGL.ITexture tex = MGL.GenTexture(target, type, Size);
			AttachTexture(attachment, tex);
			return tex;
		}

		public void AttachRenderBuffer(GLAttachment attachment, uint renbuf)
		{
			_renbufs[attachment] = renbuf;
			if (IsBound) glFramebufferRenderbuffer(attachment, renbuf);
		}

		public uint DetachRenderBuffer(GLAttachment attachment)
		{
			uint tex = 0;
			if (_renbufs.TryGetValue(attachment, out tex))
				_renbufs.Remove(attachment);
			return tex;
		}

		public uint AssignRenderBuffer(GLAttachment attachment)
		{
			uint renbuf;
			GL.glGenRenderbuffers(1, &renbuf);
			GL.glBindRenderbuffer(GLConstFBO.GL_RENDERBUFFER, renbuf);
			// The storage is sized to the framebuffer, and the format comes from the attachment
			// point. The new renderbuffer stays bound afterwards.
			GL.glRenderbufferStorage(GLConstFBO.GL_RENDERBUFFER, GetRenderBufferFormat(attachment), (uint)_size.X, (uint)_size.Y);
			// A combined depth-stencil buffer is recorded under both the Depth and Stencil keys
			// and under no DepthStencil key, so GetRenderBuffer returns the same handle for
			// either.
			if (attachment == GLAttachment.DepthStencil)
			{
				AttachRenderBuffer(GLAttachment.Depth, renbuf);
				AttachRenderBuffer(GLAttachment.Stencil, renbuf);
			}
			else AttachRenderBuffer(attachment, renbuf);
			return renbuf;
		}

		static uint GetRenderBufferFormat(GLAttachment attachment)
		{
			switch (attachment)
			{
			case GLAttachment.Depth:
				return (uint)GLInternalFormat.DepthComponent;
			case GLAttachment.Stencil:
				return (uint)GLInternalFormat.StencilIndex;
			case GLAttachment.DepthStencil:
				return (uint)GLInternalFormat.DepthStencil;
			default:
				// Colour attachments, and any other point not listed, get RGBA storage.
				return (uint)GLInternalFormat.RGBA;
			}
		}

		/// <summary>
		/// This asks GL for its current framebuffer binding and compares it with this handle, so it
		/// follows live GL state rather than the FboScope stack.
		/// </summary>
		public bool IsBound { get { return MGL.GetInteger(0x8CA6) == _fbo; } }

		public IDisposable Bind()
		{
			return new FboScope(this);
		}

		internal void BindInternal()
		{
			// Waits for pending GL work before switching targets, then re-applies every attachment
			// and sets draw buffers to the attached colour textures in dictionary order.
			GL.glFinish();
			GL.glBindFramebuffer(GLConstFBO.GL_FRAMEBUFFER, _fbo);
			var types = new List<GLAttachment>();
			foreach (var att in _textures)
			{
				glFramebufferTexture2D(att.Key, att.Value);
				if (att.Key != GLAttachment.Depth && att.Key != GLAttachment.Stencil && att.Key != GLAttachment.DepthStencil)
					types.Add(att.Key);
			}
			glDrawBuffers(types.ToArray());
			foreach (var att in _renbufs)
			{
				glFramebufferRenderbuffer(att.Key, att.Value);
			}
		}

		internal void UnbindInternal()
		{
			// glFinish blocks until every issued command completes, so rendering into the
			// attachments is done before the default framebuffer is bound back.
			GL.glFlush();
			GL.glFinish();
			GL.glBindFramebuffer(GLConstFBO.GL_FRAMEBUFFER, 0);
		}

		static void glFramebufferTexture2D(GLAttachment attachment, MGL.ITexture texture)
		{
			GL.glFramebufferTexture2D(GLConstFBO.GL_FRAMEBUFFER, (uint)attachment, (uint)texture.Target, texture.Handle, 0);
		}

		static void glFramebufferRenderbuffer(GLAttachment attachment, uint renbuf)
		{
			GL.glFramebufferRenderbuffer(GLConstFBO.GL_FRAMEBUFFER, (uint)attachment, GLConstFBO.GL_RENDERBUFFER, renbuf);
		}

		static void glDrawBuffers(GLAttachment[] attachments)
		{
			fixed (GLAttachment* p = attachments)
			{
				// The attachment enum values are passed straight through as the draw-buffer names.
				GL.glDrawBuffers(attachments.Length, (uint*)p);
			}
		}

	}

	class FboScope : IDisposable
	{
		/// <summary>
		/// One stack shared by every scope. Nesting A then B binds A, then unbinds A and binds B;
		/// disposing B pops and unbinds B, then rebinds A.
		/// </summary>
		static readonly Stack<Framebuffer> _bounds = new Stack<Framebuffer>();
		public readonly Framebuffer FrameBuffer;
		public FboScope(Framebuffer fb)
		{
			FrameBuffer = fb;
			if (_bounds.Count != 0) _bounds.Peek().UnbindInternal();
			fb.BindInternal();
			_bounds.Push(fb);
			// The viewport is saved before being set to the framebuffer's size, and Dispose
			// restores it with glPopAttrib.
			GL.glPushAttrib((uint)GLAttribMask.GL_VIEWPORT_BIT);
			MGL.Viewport = new Box2i(fb.Size);
		}
		public void Dispose()
		{
			GL.glPopAttrib();
			// When the last scope ends, UnbindInternal leaves framebuffer 0 bound and nothing is
			// rebound.
			if (_bounds.Count != 0) _bounds.Pop().UnbindInternal();
			if (_bounds.Count != 0) _bounds.Peek().BindInternal();
		}
	}
}
