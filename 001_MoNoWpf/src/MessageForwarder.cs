using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MoNo.Wpf
{
	/// <summary>
	/// Passes the given window message on to a Windows Forms control while the cursor is over it,
	/// even when it lacks focus. A hosted control otherwise gets mouse wheel messages only while it
	/// holds the keyboard focus.
	/// </summary>
	public class MessageForwarder : IMessageFilter
	{
		private readonly Control _control;
		private readonly int _message;

		public MessageForwarder(Control control, int message)
		{
			_control = control;
			_message = message;
			Application.AddMessageFilter(this);
		}

		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg != _message || !_control.IsHandleCreated || m.HWnd == _control.Handle || !_control.Visible)
				return false;
			// The wheel message carries the cursor position in screen coordinates.
			var lparam = m.LParam.ToInt64();
			var screen = new System.Drawing.Point((short)(lparam & 0xFFFF), (short)((lparam >> 16) & 0xFFFF));
			if (!_control.ClientRectangle.Contains(_control.PointToClient(screen)))
				return false;
			SendMessage(_control.Handle, m.Msg, m.WParam, m.LParam);
			return true;
		}

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
	}
}
