/*
 * A key that pairs an ordered list of mouse buttons with modifier keys, compared by content so
 * equal combinations match.
 */
namespace MoNo.Graphics
{
	using System;
	using System.Windows.Forms;
	using Microsoft.FSharp.Core;
	using Microsoft.FSharp.Collections;

	[CompilationMapping(SourceConstructFlags.Module)]
	public static class CatiaViewBind
	{
		/// <summary>
		/// The buttons held (last pressed first) with the modifier keys, as a key of the bindings.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.RecordType)]
		public sealed class Binding : IEquatable<Binding>
		{
			internal FSharpList<MouseButtons> buttons;
			internal Keys modifier;

			public Binding(FSharpList<MouseButtons> buttons, Keys modifier)
			{
				this.buttons = buttons;
				this.modifier = modifier;
			}

			public FSharpList<MouseButtons> Buttons { get { return buttons; } }
			public Keys Modifier { get { return modifier; } }

			/// <summary>
			/// F# lists compare element by element, so [Left; Right] and [Right; Left] are
			/// different bindings; a null argument gives false.
			/// </summary>
			public bool Equals(Binding obj)
			{
				return obj != null && modifier == obj.modifier && buttons.Equals(obj.buttons);
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as Binding);
			}

			/// <summary>
			/// Consistent with Equals: equal lists give equal hashes, and the modifier bits are
			/// XORed in.
			/// </summary>
			public override int GetHashCode()
			{
				return buttons.GetHashCode() ^ (int)modifier;
			}
		}
	}
}
