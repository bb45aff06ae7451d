/*
 * Maps the held mouse buttons plus a modifier key to a view operation (pan, rotation or zoom) by
 * looking the exact held-button list up in a fixed table. A caller reports each press and release
 * through ButtonLogger, which updates a list kept newest press first. QueryOperation reads that
 * list rather than the event's own button, so a press must be logged before a query can see it.
 * The wheel is bound to zoom whatever the modifier.
 */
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
	public class CatiaV5ViewBindSettings : StandardViewOperationBase.Setting
	{
        /// <summary>
        /// Each key pairs a button list with a modifier. The lists are written newest press first,
        /// which is how Down builds the held list.
        /// </summary>
        internal Dictionary<CatiaViewBind.Binding,ViewOperations> bindings;
        internal MouseButtons lastMouseButton;
        /// <summary>
        /// Held buttons, with the most recent press at the head.
        /// </summary>
        internal FSharpList<MouseButtons> buttons;
        /// <summary>
        /// Starts at 1. CatiaViewOperation.RotationSign reads and writes it as a double.
        /// </summary>
        internal int rotationSign;

        /// <summary>
        /// Middle drag pans, middle with left or right held rotates, Ctrl with middle zooms, and the
        /// wheel zooms.
        /// </summary>
        public CatiaV5ViewBindSettings() {
            this.bindings = new Dictionary<CatiaViewBind.Binding, ViewOperations>();
            this.bindings.Add(new CatiaViewBind.Binding(ListModule.OfArray(new[] { MouseButtons.Middle }), Keys.None), ViewOperations.Pan);
            this.bindings.Add(new CatiaViewBind.Binding(ListModule.OfArray(new[] { MouseButtons.Left, MouseButtons.Middle }), Keys.None), ViewOperations.Rotation);
            this.bindings.Add(new CatiaViewBind.Binding(ListModule.OfArray(new[] { MouseButtons.Right, MouseButtons.Middle }), Keys.None), ViewOperations.Rotation);
            this.bindings.Add(new CatiaViewBind.Binding(ListModule.OfArray(new[] { MouseButtons.Middle }), Keys.Control), ViewOperations.Zoom);
            this.buttons = FSharpList<MouseButtons>.Empty;
            this.rotationSign = 1;
        }

        /// <summary>
        /// The operation bound to the buttons now held with modifier; None when unbound. The button
        /// of the event itself is already in the held list.
        /// </summary>
        public override ViewOperations QueryOperation(MouseButtons button, Keys modifier) {
            ViewOperations op;
            // Example: pressing Middle, then Left, gives the held list [Left; Middle], which with
            // no modifier yields Rotation. Ctrl with only Middle held yields Zoom. Any combination
            // not in the table yields None.
            return this.bindings.TryGetValue(new CatiaViewBind.Binding(this.buttons, modifier), out op) ? op : ViewOperations.None;
        }

        public override ViewOperations QueryWheelOperation(Keys modifier) {
            // The modifier is ignored, so the wheel always zooms.
            return ViewOperations.Zoom;
        }

        /// <summary>
        /// Logs a press (up false) or a release (up true) of b into the held-button list.
        /// </summary>
        public void ButtonLogger(MouseButtons b, bool up) {
            if (up) {
                this.Up(b);
            } else {
                this.Down(b);
            }
            this.lastMouseButton = b;
        }
        
        public int RotationSign {
          get {
             return this.rotationSign;
          }
          set {
             int value0 = value;
             this.rotationSign = value0;
          }
        }
        
        public void Down(MouseButtons b) {
            CatiaV5ViewBindSettings thiz = this;
            FSharpList<MouseButtons> pressed;
            // A button the matcher already finds in the list isn't added again, so a repeated
            // press doesn't duplicate it.
            if (ListModule.TryFind<MouseButtons>(new App.Interop.CircleDrawing.ButtonMatcher(b), thiz.buttons) != null) {
                pressed = thiz.buttons;
            } else {
                pressed = FSharpList<MouseButtons>.Cons(b, thiz.buttons);
            }
            
            thiz.buttons = pressed;
        }
        
        public void Up(MouseButtons b) {
            CatiaV5ViewBindSettings thiz = this;
            FSharpList<MouseButtons> xs = thiz.buttons;
            FSharpList<MouseButtons> remaining;
            // Only the head can be removed. Releasing the newest press drops just that button:
            // [Left; Middle] with Left released gives [Middle]. Releasing any other button, or
            // releasing with nothing held, empties the whole list: [Left; Middle] with Middle
            // released gives [].
            if (!xs.IsEmpty) {
                FSharpList<MouseButtons> tl = xs.Tail;
                MouseButtons hd = xs.Head;
                if (hd == b) {
                  remaining = tl;
                } else {
                  remaining = FSharpList<MouseButtons>.Empty;
                }
            } else {
                remaining = FSharpList<MouseButtons>.Empty;
            }
            
            thiz.buttons = remaining;
        }
	}
}
