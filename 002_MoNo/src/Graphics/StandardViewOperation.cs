/*
 * Concrete view operation whose button and wheel mapping comes from a binding collection held in
 * its Setting; when no binding matches, the lookup yields ViewOperations.None.
 */
using System.Windows.Forms;

namespace MoNo.Graphics
{
	public class StandardViewOperation
		: StandardViewOperationBase
	{
		public StandardViewOperation( Setting setting ) : base(setting) {}
		public StandardViewOperation() : base( new Setting() ) {}
		
		public ViewOperationBindingCollection Bindings { get { return ((Setting)_setting).Bindings; } }
		
		public new class Setting : StandardViewOperationBase.Setting {
			/// <summary>
			/// Starts from ViewOperationBindingCollection.Default, and the outer Bindings property
			/// exposes this same collection for editing.
			/// </summary>
			public readonly ViewOperationBindingCollection Bindings
				= ViewOperationBindingCollection.Default;

			public override ViewOperations QueryOperation(MouseButtons button, Keys modifier) {
				ViewOperationBinding op = Bindings.QueryOperation(button,modifier);
				return op==null ? ViewOperations.None : op.Operation;
			}
			public override ViewOperations QueryWheelOperation(Keys modifier) {
				ViewOperationBinding op = Bindings.QueryWheelOperation(modifier);
				return op==null ? ViewOperations.None : op.Operation;
			}
		}
	}
}
