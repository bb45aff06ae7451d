/*
 * Converts a WM_TOUCH message into touch items in client coordinates, and declares the Win32
 * constants, structures and imports for pixel formats, DIB sections, touch and gestures.
 * TryGetFromMesssage reads the touch count from wParam and fills a TOUCHINPUT array through
 * GetTouchInputInfo. It then copies each entry into an Item and closes the touch handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using MoNo.OpenGL.Impl;

namespace MoNo.OpenGL
{
	public class TouchEventArgs : EventArgs
	{
		/// <summary>
		/// This is measured once at runtime because TOUCHINPUT contains IntPtr fields, so its size
		/// depends on the process bitness. It is passed as cbSize so the API knows the element
		/// size.
		/// </summary>
		private static readonly int SIZEOF_TOUCHINPUT = Marshal.SizeOf(typeof(Win32.TOUCHINPUT));
		public class Item
		{
			public readonly Point Location;
			public readonly int ID;
			public readonly Win32.TOUCHINPUTMASKF Mask;
			public readonly Win32.TOUCHEVENTF Flags;
			public readonly int Time;
			public readonly Size ContactSize;

			internal Item(IntPtr hWnd, Win32.TOUCHINPUT src)
			{
				// Touch coordinates arrive in hundredths of a screen pixel, and integer division
				// truncates them, so 123456 becomes 1234. A zero window handle leaves the point in
				// screen coordinates.
				var p = new Win32.POINT {
					x = src.x/100,
					y = src.y/100
				};
				if (hWnd != IntPtr.Zero)
				{
					Win32.ScreenToClient(hWnd, ref p);
				}
				this.Location = new Point(p.x, p.y);
				this.ID = src.dwID;
				// Contact size uses the same hundredths scaling. It is meaningful only when Mask
				// includes CONTACTAREA.
				this.ContactSize = new Size(src.cxContact/100, src.cyContact/100);
				this.Time = src.dwTime;
				this.Mask = src.dwMask;
				this.Flags = src.dwFlags;
			}
		}
		public readonly Item[] Items;
		/// <summary>
		/// Settable by handlers; nothing here reads it.
		/// </summary>
		public bool Handled { get; set; }

		TouchEventArgs(IntPtr hWnd, Win32.TOUCHINPUT[] src)
		{
			this.Items = new Item[src.Length];
			for (int i=0; i<src.Length; i++)
			{
				this.Items[i] = new Item(hWnd, src[i]);
			}
		}

		public static TouchEventArgs TryGetFromMesssage(Message m)
		{
			if (m.Msg != Win32.WM_TOUCH) return null;
			// The low 16 bits of wParam hold the number of touch points, so a wParam of 0x00000003
			// gives an array of three entries.
			var infos = new Win32.TOUCHINPUT[m.WParam.ToInt32()&0xFFFF];
			if (!Win32.GetTouchInputInfo(m.LParam, infos.Length, infos, SIZEOF_TOUCHINPUT))
			{
				return null;
			}
			// The items are copies, so the touch handle is closed in finally once they are built,
			// even if building throws.
			try {
				return new TouchEventArgs(m.HWnd, infos);
			}
			finally {
				Win32.CloseTouchInputHandle(m.LParam);
			}
		}
	}

	public static class Win32
	{
		/// <summary>
		/// These are raw Win32 pixel-format descriptor values, kept as constants so they can be
		/// combined as flags.
		/// </summary>
		public const uint PFD_TYPE_RGBA = 0;
		public const uint PFD_TYPE_COLORINDEX = 1;
		public const uint PFD_MAIN_PLANE = 0;
		public const uint PFD_OVERLAY_PLANE = 1;
		public const uint PFD_UNDERLAY_PLANE = 0xff;
		public const uint PFD_DOUBLEBUFFER = 0x00000001;
		public const uint PFD_STEREO = 0x00000002;
		public const uint PFD_DRAW_TO_WINDOW = 0x00000004;
		public const uint PFD_DRAW_TO_BITMAP = 0x00000008;
		public const uint PFD_SUPPORT_GDI = 0x00000010;
		public const uint PFD_SUPPORT_OPENGL = 0x00000020;
		public const uint PFD_GENERIC_FORMAT = 0x00000040;
		public const uint PFD_NEED_PALETTE = 0x00000080;
		public const uint PFD_NEED_SYSTEM_PALETTE = 0x00000100;
		public const uint PFD_SWAP_EXCHANGE = 0x00000200;
		public const uint PFD_SWAP_COPY = 0x00000400;
		public const uint PFD_SWAP_LAYER_BUFFERS = 0x00000800;
		public const uint PFD_GENERIC_ACCELERATED = 0x00001000;
		public const uint PFD_SUPPORT_DIRECTDRAW = 0x00002000;
		public const uint PFD_DEPTH_DONTCARE = 0x20000000;
		public const uint PFD_DOUBLEBUFFER_DONTCARE = 0x40000000;
		public const uint PFD_STEREO_DONTCARE = 0x80000000;

		/// <summary>
		/// The pixel-format flags above that MakePixelFormat combines, as one flags type.
		/// </summary>
		[Flags]
		public enum PFD : uint
		{
			DOUBLEBUFFER = PFD_DOUBLEBUFFER,
			DRAW_TO_WINDOW = PFD_DRAW_TO_WINDOW,
			DRAW_TO_BITMAP = PFD_DRAW_TO_BITMAP,
			SUPPORT_OPENGL = PFD_SUPPORT_OPENGL,
			GENERIC_FORMAT = PFD_GENERIC_FORMAT,
			GENERIC_ACCELERATED = PFD_GENERIC_ACCELERATED,
		}
		/// <summary>
		/// Signature that GetMessageExtraInfo reports, once its low byte is masked off, for mouse
		/// messages that Windows synthesises from touch.
		/// </summary>
		public const uint MOUSEEVENTF_FROMTOUCH = 0xFF515700;
		public const int WM_GESTURE = 0x0119;
		public const int WM_TOUCH = 0x0240;

		/// <summary>
		/// SuppressUnmanagedCodeSecurity skips the per-call security stack walk on these imports.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
		[DllImport("user32", CallingConvention=CallingConvention.Winapi)]
		public static extern IntPtr GetDC(IntPtr hwnd);

		[SuppressUnmanagedCodeSecurity]
		[DllImport("user32", CallingConvention=CallingConvention.Winapi)]
		public static extern IntPtr ReleaseDC(IntPtr hwnd, uint dc);

		[SuppressUnmanagedCodeSecurity]
		[DllImport("user32", CallingConvention=CallingConvention.Winapi)]
		public static extern IntPtr GetDesktopWindow();

		[SuppressUnmanagedCodeSecurity]
		[DllImport("gdi32")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[SuppressUnmanagedCodeSecurity]
		[DllImport("gdi32")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hGdiObj);

		[SuppressUnmanagedCodeSecurity]
		[DllImport("gdi32")]
		public unsafe static extern IntPtr CreateDIBSection(IntPtr hdc, BITMAPINFOHEADER* pbmi, uint iUsage, void** ppvBits, IntPtr hSection, int dwOffset);

		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAPINFOHEADER
		{
			public int biSize;
			public int biWidth;
			public int biHeight;
			public short biPlanes;
			public short biBitCount;

			public int biCompression;
			public int biSizeImage;
			public int biXPelsPerMeter;
			public int biYPelsPerMeter;
			public int biClrUsed;
			public int biClrImportant;

			/// <summary>
			/// biSize comes from sizeof, so it always matches this layout: 40 bytes, from nine ints
			/// and two shorts. Compression 0 means uncompressed RGB; a positive height gives a
			/// bottom-up bitmap.
			/// </summary>
			public unsafe BITMAPINFOHEADER(int width, int height, short bitCount)
			{
				biSize = sizeof(BITMAPINFOHEADER);
				biWidth = width;
				biHeight = height;
				biPlanes = 1;
				biBitCount = bitCount;
				biCompression = 0;
				biSizeImage = 0;
				biXPelsPerMeter = 0;
				biYPelsPerMeter = 0;
				biClrUsed = 0;
				biClrImportant = 0;
			}
		}

		[SuppressUnmanagedCodeSecurity]
		[DllImport("gdi32")]
		public static extern bool SwapBuffers(IntPtr hdc);

		[SuppressUnmanagedCodeSecurity]
		[DllImport("gdi32")]
		public static extern int ChoosePixelFormat(IntPtr hdc, ref PIXELFORMATDESCRIPTOR p_pfd);

		[SuppressUnmanagedCodeSecurity]
		[DllImport("gdi32")]
		public static extern uint SetPixelFormat(IntPtr hdc, int iPixelFormat, ref PIXELFORMATDESCRIPTOR p_pfd);

		/// <summary>
		/// Everything is zeroed except nSize, which is 0x28 = 40, the size of the structure below:
		/// 8 bytes of header fields, 20 single bytes and three uints.
		/// </summary>
		public static void ZeroPixelDescriptor(ref PIXELFORMATDESCRIPTOR pfd)
		{
			pfd.nSize				= 0x28;
			pfd.nVersion			= 0x00;
			pfd.dwFlags				= 0x00;
			pfd.iPixelType			= (byte)0;
			pfd.cColorBits			= 0;
			pfd.cRedBits			= 0;
			pfd.cRedShift			= 0;
			pfd.cGreenBits			= 0;
			pfd.cGreenShift			= 0;
			pfd.cBlueBits			= 0;
			pfd.cBlueShift			= 0;
			pfd.cAlphaBits			= 0;
			pfd.cAlphaShift			= 0;
			pfd.cAccumBits			= 0;
			pfd.cAccumRedBits		= 0;
			pfd.cAccumGreenBits		= 0;
			pfd.cAccumBlueBits		= 0;
			pfd.cAccumAlphaBits		= 0;
			pfd.cDepthBits			= 0;
			pfd.cStencilBits		= 0;
			pfd.cAuxBuffers			= 0;
			pfd.iLayerType			= 0;
			pfd.bReserved			= 0;
			pfd.dwLayerMask			= 0;
			pfd.dwVisibleMask		= 0;
			pfd.dwDamageMask		= 0;
		}
		[StructLayout(LayoutKind.Sequential)]
		public struct PIXELFORMATDESCRIPTOR
		{
			public ushort nSize;
			public ushort nVersion;
			public UInt32 dwFlags;
			public byte iPixelType;
			public byte cColorBits;
			public byte cRedBits;
			public byte cRedShift;
			public byte cGreenBits;
			public byte cGreenShift;
			public byte cBlueBits;
			public byte cBlueShift;
			public byte cAlphaBits;
			public byte cAlphaShift;
			public byte cAccumBits;
			public byte cAccumRedBits;
			public byte cAccumGreenBits;
			public byte cAccumBlueBits;
			public byte cAccumAlphaBits;
			public byte cDepthBits;
			public byte cStencilBits;
			public byte cAuxBuffers;
			public byte iLayerType;
			public byte bReserved;
			public uint dwLayerMask;
			public uint dwVisibleMask;
			public uint dwDamageMask;
		}

		/// <summary>
		/// A window receives WM_TOUCH only after it has been registered here.
		/// </summary>
		[DllImport("user32", EntryPoint="RegisterTouchWindow")]
		[return:MarshalAs(UnmanagedType.U1)]
		public static extern bool RegisterTouchWindow(IntPtr hWnd, uint ulFlags);

		[DllImport("user32", EntryPoint="UnregisterTouchWindow")]
		[return:MarshalAs(UnmanagedType.U1)]
		public static extern bool UnregisterTouchWindow(IntPtr hWnd);

		[DllImport("user32", EntryPoint="RegisterGestureHandlerWindow")]
		[return:MarshalAs(UnmanagedType.U1)]
		public static extern bool RegisterGestureHandlerWindow(IntPtr hWnd, uint ulFlags);

		[DllImport("user32", EntryPoint="UnregisterGestureHandlerWindow")]
		[return:MarshalAs(UnmanagedType.U1)]
		public static extern bool UnregisterGestureHandlerWindow(IntPtr hWnd, uint ulFlags);

		/// <summary>
		/// cInputs is the array length, and cbSize is the size of one element.
		/// </summary>
		[DllImport("user32", EntryPoint="GetTouchInputInfo")]
		[return:MarshalAs(UnmanagedType.U1)]
		public static extern bool GetTouchInputInfo(
			IntPtr hTouchInput,
			int cInputs,
			[In][Out] TOUCHINPUT[] pInputs,
			int cbSize
		);

		[DllImport("user32", EntryPoint="CloseTouchInputHandle")]
		[return:MarshalAs(UnmanagedType.U1)]
		public static extern void CloseTouchInputHandle(IntPtr lParam);

		[StructLayout(LayoutKind.Sequential)]
		public struct TOUCHINPUT
		{
			public int x;
			public int y;
			public IntPtr hSource;
			public int dwID;
			public TOUCHEVENTF dwFlags;
			public TOUCHINPUTMASKF dwMask;
			public int dwTime;
			public IntPtr dwExtraInfo;
			public int cxContact;
			public int cyContact;
		}

		/// <summary>
		/// These flags combine: a first finger going down reports DOWN|PRIMARY = 0x12.
		/// </summary>
		[Flags]
		public enum TOUCHEVENTF
		{
			MOVE = 0x0001,
			DOWN = 0x0002,
			UP = 0x0004,
			INRANGE = 0x0008,
			PRIMARY = 0x0010,
			NOCOALESCE = 0x0020,
			PALM = 0x0080
		}

		[Flags]
		public enum TOUCHINPUTMASKF
		{
			CONTACTAREA = 0x0004,
			EXTRAINFO = 0x0002,
			TIMEFROMSYSTEM = 0x0001,
		}

		[DllImport("user32", EntryPoint="GetGestureInfo")]
		[return:MarshalAs(UnmanagedType.U1)]
		public static extern bool GetGestureInfo(
			IntPtr hGestureInfo,
			ref GESTUREINFO pGestureInfo
		);

		[DllImport("user32")]
		[return:MarshalAs(UnmanagedType.U1)]
		public static extern bool CloseGestureInfoHandle(IntPtr hGestureInfo);

		[DllImport("user32")]
		public static extern bool ScreenToClient(IntPtr hWnd, ref POINT lpPoint);


		[StructLayout(LayoutKind.Sequential)]
		public struct POINTS
		{
			public short x;

			public short y;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;

			public int y;
		}

		/// <summary>
		/// The members after BEGIN number on implicitly: END = 2, ZOOM = 3, PAN = 4, ROTATE = 5,
		/// TWOFINGERTAP = 6, ROLLOVER = 7.
		/// </summary>
		public enum GID
		{
			BEGIN = 1,
			END,
			ZOOM,
			PAN,
			ROTATE,
			TWOFINGERTAP,
			ROLLOVER
		}

		[Flags]
		public enum GF
		{
			BEGIN = 1,
			INERTIA = 2,
			END = 4
		}

		/// <summary>
		/// cbSize must hold this structure's size before GetGestureInfo is called. The meaning of
		/// ullArguments depends on dwID.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct GESTUREINFO
		{
			public int cbSize;
			public GF dwFlags;
			public GID dwID;
			public IntPtr hwndTarget;
			[MarshalAs(UnmanagedType.Struct)]
			public POINTS ptsLocation;
			public int dwInstanceID;
			public int dwSequenceID;
			public ulong ullArguments;
			public uint cbExtraArgs;
		}

		/// <summary>
		/// Returns the extra information attached to the message most recently retrieved by the
		/// calling thread.
		/// </summary>
		[DllImport("user32")]
		public static extern UInt32 GetMessageExtraInfo();
	}
}
