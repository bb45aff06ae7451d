/*
 * Mouse event data passed down the handle tree. Its Handled flag stops further routing, and its
 * helpers hand an operation to the default OperationDriver.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MoNo.Graphics;

namespace MoNo.Ctrl {
	public class HandleMouseEventArgs : ViewMouseEventArgs {
		public bool Handled { get; set; }

		public HandleMouseEventArgs(ViewMouseEventArgs e) : base(e.View, e) {
		}
		public HandleMouseEventArgs(IView view, MouseEventArgs e)
			: this(new ViewMouseEventArgs(view, e)) {
		}

		public void Interrupt(IOperation operation) {
			this.Handled = true;
			OperationDriver.Default.Interrupt(operation);
		}
		/// <summary>
		/// Advances the enumerator first, since CompositeOperation needs a positioned one. Returns
		/// null without interrupting when the enumerator is null or empty.
		/// </summary>
		public IOperation Interrupt(IEnumerator<IOperation> operations) {
			if (operations != null && operations.MoveNext()) {
				IOperation composite = new CompositeOperation(operations);
				this.Interrupt(composite);
				return composite;
			}
			else {
				return null;
			}
		}
		public IOperation Interrupt(IEnumerable<IOperation> operations) {
			if (operations != null) {
				return this.Interrupt(operations.GetEnumerator());
			}
			else {
				return null;
			}
		}
	}
}
