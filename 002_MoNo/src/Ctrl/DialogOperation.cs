/*
 * Ties a Windows Forms dialog to an operation's lifecycle. Entering shows the form, exiting hides
 * it, suspension disables it and resumption enables it. The user closing the form exits the
 * operation. The generic variant creates a new T for each operation and exposes it with its own
 * type.
 */
using System.Windows.Forms;

namespace MoNo.Ctrl {
	public class DialogOperation : Operation {
		public DialogOperation(MoNo.Graphics.IViewContext con, Form dialog) 
			: base(con) {
			this._dialog = dialog;
			this.SetUp();
		}
		private readonly Form _dialog;

		private void SetUp() {
			this._dialog.FormClosed += (sender, e) => {
				this.Exit();
			};
			this.Entered += (sender, e) => {
				this._dialog.Show();
			};
			this.Exited += (sender, e) => {
				this._dialog.Hide();
			};
			this.Suspended += (sender, e) => {
				this._dialog.Enabled = false;
			};
			this.Resumed += (sender, e) => {
				this._dialog.Enabled = true;
			};
		}

		public Form Dialog {
			get {
				return this._dialog;
			}
		}
	}
	public class DialogOperation<T> : DialogOperation 
	    where T : System.Windows.Forms.Form, new() {
		public DialogOperation(MoNo.Graphics.IViewContext con)
			: base(con, new T()) {
		}

		public new T Dialog {
			get {
				return (T)base.Dialog;
			}
		}
	}
}
