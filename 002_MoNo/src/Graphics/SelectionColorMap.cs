/*
 * Colour-based picking. While drawing in colour-map selection mode, each object is given an id
 * encoded as its own colour; afterwards the pixels under a rectangle are decoded back into
 * objects. Pick colours nest through a stack, so disposing the handle from PushPickColor restores
 * the enclosing object's colour. Pixels come from the frame cached by ReadToMemory, or from GL on
 * each call when no frame is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoNo.Core;
using MoNo.Graphics.Sub;
using gl = MoNo.OpenGL.MGL;

namespace MoNo.Graphics {
    public partial class SelectionColorMap {
		readonly ObjectAllocator _objects   = new ObjectAllocator();
		readonly Stack<Color3b> _colorStack = new Stack<Color3b>();
		
		Size2i _imageSize;
		Color4b[] _image;

		static readonly System.IDisposable _nullDispose = MoNo.CoreUT.MakeDisposable(() => { });
		
		public System.IDisposable PushPickColor(object obj) {
			if(gl.IsColorMapSelectionMode) {
				var color = EncodeIntToColor2(_objects.Put(obj));
				_colorStack.Push(color);
				gl.SetSelectionColor(color);
				return CoreUT.MakeDisposable(() => {
					_colorStack.Pop();
					// With the stack empty, drawing goes back to black, the colour PickObjects
					// ignores.
					var c = _colorStack.Count != 0 ? _colorStack.Peek() : new Color3b();
					gl.SetSelectionColor(c);
				});
			}
			// Outside selection mode, a shared no-op handle is returned and no id is allocated.
			return _nullDispose;
		}
		
		public IEnumerable<object> PickObjects(Box2i rect) {
			var black = new Color3b();
			// Black pixels are skipped, each colour is decoded once, and ids with no object are
			// dropped.
			return GetColorPixels(rect).Where(col => col != black).Distinct()
				.Select(col => {
					object o;
					return (_objects.Find(DecodeIntFromColor2(col), out o)) ? o : null;
				}).WhereNotNull();
		}
		
		public void ReadToMemory() {
			_image = gl.ReadColorPixels4b();
			_imageSize = gl.Viewport.Size;
		}
		
		Color3b[] GetColorPixels(Box2i rect) {
			int left = rect.Lower.X;
			// Flips y to GL's bottom-up rows: a viewport height of 600 and upper Y of 10 give
			// bottom 589.
			int bottom = gl.Viewport.Size.Y - rect.Upper.Y  - 1;
			// A zero-size rectangle still samples one pixel.
			int width  = Math.Max(1, rect.Size.X);
			int height = Math.Max(1, rect.Size.Y);
			rect = new Box2i(new Point2i(left, bottom), new Size2i(width, height));
			if(_image != null) {
				// Pixels outside the cached image are dropped; the image is indexed as x + width ×
				// y.
				return (rect & _imageSize.ToBox2i()).Select(
					pt => _image[pt.X + _imageSize.X * pt.Y].ToColor3b()).ToArray();
			}
			return gl.ReadColorPixels(rect);
		}

		static Color3b EncodeIntToColor(int id) {
			// R holds bits 0–7, G bits 8–15 and B bits 16–23, so 0x030201 gives RGB(1,2,3).
			return Color3b.FromRGB(id & 0xFF, (id >> 8) & 0xFF, (id >> 16) & 0xFF);
		}

		static int DecodeIntFromColor(Color3b color) {
			return (int)color.R | (((int)color.G) << 8) | (((int)color.B) << 16);
		}

		static Color3b EncodeIntToColor2(int id) {
			// Counting down from 2^24 and spreading the low 6 bits across the top two bits of each
			// channel gives white, RGB(255,255,255), for id 1 and RGB(191,255,255) for id 2; id 0
			// would encode to black.
			id = 0x01000000 - id;
			int r1 = (id >> 0) & 0x3;
			int g1 = (id >> 2) & 0x3;
			int b1 = (id >> 4) & 0x3;
			int r2 = (id >> 6) & 0x3F;
			int g2 = (id >> 12) & 0x3F;
			int b2 = (id >> 18) & 0x3F;
			return Color3b.FromRGB(64 * r1 + r2, 64 * g1 + g2, 64 * b1 + b2);
		}
		
		static int DecodeIntFromColor2(Color3b color) {
			int r1 = color.R >> 6;
			int g1 = color.G >> 6;
			int b1 = color.B >> 6;
			int r2 = color.R & 0x3F;
			int g2 = color.G & 0x3F;
			int b2 = color.B & 0x3F;
			// Inverse of EncodeIntToColor2: white rebuilds 0xFFFFFF, and 0x01000000 minus that is
			// 1. Ids from 1 to 0xFFFFFF round-trip.
			int id = (r1 << 0) | (g1 << 2) | (b1 << 4) | (r2 << 6) | (g2 << 12) | (b2 << 18);
			return 0x01000000 - id;
		}
	}
}
