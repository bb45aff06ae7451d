/*
 * Defines MenuLabel, a menu entry label made of a caption plus an optional icon and tooltip, with
 * F# structural equality, hashing and ordering. Ordering and equality both check the caption first
 * with ordinal string rules, then the icon option, then the tooltip option. The hash folds the
 * same three fields in reverse order. The New overloads and Default wrap plain strings into
 * options, and a null option stands for F#'s None.
 */
namespace MoNo.Studio
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;

    /// <summary>
    /// Marked as an F# record type. Equality, hashing and ordering all read the same three fields
    /// and never look at anything else.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class MenuLabel : IEquatable<MenuLabel>, IStructuralEquatable, IComparable<MenuLabel>, IComparable, IStructuralComparable
    {
        // Properties
        public static MenuLabel Default =>
            new MenuLabel("", null, null);

        public string Caption =>
            this.captionText;

        /// <summary>
        /// A null value here is F#'s None, which is what callers see when no icon was given.
        /// </summary>
        public FSharpOption<string> Icon =>
            this.iconOption;

        public FSharpOption<string> Tooltip =>
            this.tooltipOption;

        // Methods
        public MenuLabel(string caption, FSharpOption<string> icon, FSharpOption<string> tooltip)
        {
            this.captionText = caption;
            this.iconOption = icon;
            this.tooltipOption = tooltip;
        }

        /// <summary>
        /// A later field is consulted only when every earlier field ties. For example, with
        /// captions "Open" and "Save", the ordinal comparison finds 'O' &lt; 'S' and returns a
        /// negative value without ever reaching the options.
        /// </summary>
        public int CompareTo(MenuLabel obj)
        {
            if (this != null)
            {
                int num4;
                int num7;
                if (obj != null)
                {
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    if ((num4 = string.CompareOrdinal(this.captionText, obj.captionText)) < 0)
                    {
                        return num4;
                    }
                    if (num4 > 0)
                    {
                        return num4;
                    }
                    // F# options order None before Some, and order two Some values by their
                    // contents.
                    if ((num7 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(LanguagePrimitives.GenericComparer, this.iconOption, obj.iconOption)) < 0)
                    {
                        return num7;
                    }
                    if (num7 > 0)
                    {
                        return num7;
                    }
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(LanguagePrimitives.GenericComparer, this.tooltipOption, obj.tooltipOption);
                }
                // A non-null label sorts after a null one, and two nulls compare equal.
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int CompareTo(object obj)
        {
            // An argument that is not a MenuLabel fails the cast with InvalidCastException. A null
            // argument becomes a null label, so the result is 1.
            return this.CompareTo((MenuLabel)obj);
        }

        /// <summary>
        /// Uses the same ordering as CompareTo(MenuLabel), except that the supplied comparer is
        /// passed to the option comparisons. Captions are still compared ordinally.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            MenuLabel label = (MenuLabel)obj;
            if (this != null)
            {
                int num;
                int num3;
                if (label != null)
                {
                    if ((num = string.CompareOrdinal(this.captionText, label.captionText)) < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    if ((num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(comp, this.iconOption, label.iconOption)) < 0)
                    {
                        return num3;
                    }
                    if (num3 > 0)
                    {
                        return num3;
                    }
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(comp, this.tooltipOption, label.tooltipOption);
                }
                return 1;
            }
            if (label != null)
            {
                return -1;
            }
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // Each step adds the constant, the field hash and a shift mix of the running
                // value. Since num starts at 0, the shift term is 0 here, so after this line num
                // is -1640531527 plus the tooltip hash. Overflow wraps under C#'s default
                // unchecked arithmetic.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.tooltipOption) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.iconOption) + ((num << 6) + (num >> 2)));
                int num2 = -1640531527;
                string caption = this.captionText;
                int captionHash;

                // A null caption hashes as 0 instead of throwing.
                if (caption != null)
                {
                    captionHash = caption.GetHashCode();
                }
                else
                {
                    captionHash = 0;
                }
                num = num2 + (captionHash + ((num << 6) + (num >> 2)));
                return num;
            }
            return 0;
        }

        public override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Unlike Equals(MenuLabel), this version compares the options with the supplied comparer.
        /// An object that is not a MenuLabel gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                MenuLabel other = obj as MenuLabel;
                if (other != null)
                {
                    // Captions use ordinal string equality, so two null captions count as equal.
                    if (string.Equals(this.captionText, other.captionText))
                    {
                        return (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, this.iconOption, other.iconOption) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, this.tooltipOption, other.tooltipOption));
                    }
                    return false;
                }
                return false;
            }
            return (obj == null);
        }

        public static MenuLabel New(string caption, string icon, string tooltip)
        {
            // Both strings are wrapped in Some even when they are null. So a null icon becomes
            // Some(null), which is not equal to a label whose icon is None.
            return new MenuLabel(caption, FSharpOption<string>.Some(icon), FSharpOption<string>.Some(tooltip));
        }

        public static MenuLabel New(string caption, string icon)
        {
            // The tooltip becomes None, unlike the three-argument overload.
            return new MenuLabel(caption, FSharpOption<string>.Some(icon), null);
        }

        public static MenuLabel New(string caption)
        {
            return new MenuLabel(caption, null, null);
        }

        public bool Equals(MenuLabel obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (string.Equals(this.captionText, obj.captionText))
                    {
                        return (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(this.iconOption, obj.iconOption) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(this.tooltipOption, obj.tooltipOption));
                    }
                    return false;
                }
                return false;
            }
            return (obj == null);
        }

        public override bool Equals(object obj)
        {
            // Null, or an object of another type, returns false before the typed overload runs.
            return ((obj is MenuLabel) && this.Equals((MenuLabel)obj));
        }

        // Fields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string captionText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<string> iconOption;
        /// <summary>
        /// The fields are hidden from the debugger's variable view. The read-only properties return
        /// them directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<string> tooltipOption;
    }
}
