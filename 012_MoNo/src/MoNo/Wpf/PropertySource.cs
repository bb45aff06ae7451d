/*
 * Represents where a property gets its value as four cases, each identified by an integer tag:
 * unset, a plain value, an IReactive<a> stream, or a binding given as a source object and a path
 * string. The base class holds the tag and the one shared unset instance. Three nested subclasses
 * add the payload fields and are created only through the New factory methods. Equality and
 * hashing first compare tags, then switch on the tag and cast to the matching subclass to reach
 * its fields, so a tag and its runtime subclass must always agree. Nested debug-view classes
 * expose the payloads to the debugger.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using MoNo;

namespace MoNo.Wpf
{
    /// <summary>
    /// Mirrors an F# discriminated union, as its SumType mapping shows. The constructor is
    /// internal, so outside code can only get instances through UnsetValue and the New factories,
    /// which keeps every tag between 0 and 3.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class PropertySource<a> : IEquatable<PropertySource<a>>, IStructuralEquatable
    {
        /// <summary>
        /// Case number: 0 is unset, 1 is JustValue, 2 is ReactiveValue and 3 is BindingValue. It is
        /// set once by the constructor and read through Tag by the Is properties and the switch
        /// statements.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Single shared instance for the unset case, so UnsetValue always returns the same object;
        /// Equals still treats any two tag-0 values as equal without comparing references.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PropertySource<a> _unique_UnsetValue = new PropertySource<a>(0);

        /// <summary>
        /// Only stores the tag. Subclasses pass their fixed case number, and tag 0 is passed only
        /// when the shared unset instance is built.
        /// </summary>
        [DebuggerNonUserCode]
        internal PropertySource(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static PropertySource<a> UnsetValue
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_UnsetValue; }
        }

        /// <summary>
        /// Checks the tag rather than comparing with the shared instance, so any tag-0 object
        /// counts as unset.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsUnsetValue
        {
            [DebuggerNonUserCode]
            get { return this.Tag == 0; }
        }

        /// <summary>
        /// Builds a new JustValue on every call with no caching, so two calls with the same item
        /// give values that are equal under Equals but are distinct objects.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static PropertySource<a> NewJustValue(a item)
        {
            return new PropertySource<a>.JustValue(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsJustValue
        {
            [DebuggerNonUserCode]
            get { return this.Tag == 1; }
        }

        /// <summary>
        /// Whether two results are equal depends on how the IReactive&lt;a&gt; implementation
        /// compares, since Equals and GetHashCode hand the item to F# generic equality and hashing.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static PropertySource<a> NewReactiveValue(IReactive<a> item)
        {
            return new PropertySource<a>.ReactiveValue(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsReactiveValue
        {
            [DebuggerNonUserCode]
            get { return this.Tag == 2; }
        }

        /// <summary>
        /// Stores the pair as given, with neither argument checked. A null path hashes to 0 and
        /// matches only another null path under string.Equals.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static PropertySource<a> NewBindingValue(object _src, string _path)
        {
            return new PropertySource<a>.BindingValue(_src, _path);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsBindingValue
        {
            [DebuggerNonUserCode]
            get { return this.Tag == 3; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get { return _tag; }
        }

        /// <summary>
        /// Called by the DebuggerDisplay attribute on this class and its subclasses; it renders the
        /// whole value with F# structured %A formatting so the debugger shows the case and its
        /// payload.
        /// </summary>
        [SpecialName, DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PropertySource<a>, string>>((PrintfFormat<FSharpFunc<PropertySource<a>, string>, Unit, string, string, string>) new PrintfFormat<FSharpFunc<PropertySource<a>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Starts from the case number and mixes in each payload field with the same step: residue
        /// = -1640531527 + (fieldHash + (residue &lt;&lt; 6) + (residue &gt;&gt; 2)). For a
        /// JustValue whose item hashes to 10, residue starts at 1 and the shift terms give 64 + 0,
        /// so the result is -1640531527 + 74. The unset case returns 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int residue0;
                switch (this.Tag)
                {
                    case 1:
                        var justValue = (PropertySource<a>.JustValue) this;
                        residue0 = 1;
                        residue0 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, justValue.item) + ((residue0 << 6) + (residue0 >> 2)));
                        return residue0;
                    case 2:
                        var reactiveValue = (PropertySource<a>.ReactiveValue) this;
                        residue0 = 2;
                        residue0 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IReactive<a>>(comp, reactiveValue.item) + ((residue0 << 6) + (residue0 >> 2)));
                        return residue0;
                    case 3:
                        var bindingValue = (PropertySource<a>.BindingValue) this;
                        residue0 = 3;
                        // BindingValue mixes the path first and the source second. The path uses
                        // string.GetHashCode rather than comp, which matches Equals comparing
                        // paths with string.Equals; a null path adds 0.
                        residue0 = -1640531527 + ((bindingValue._path == null
                            ? 0
                            : bindingValue._path.GetHashCode()) + ((residue0 << 6) + (residue0 >> 2)));
                        // The source is hashed through comp, so a structural comparer makes
                        // sources with equal contents hash alike.
                        residue0 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<object>(
                                       comp,
                                       bindingValue._src) + ((residue0 << 6) + (residue0 >> 2)));
                        return residue0;
                    default:
                        return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Passes F#'s generic equality comparer as comp, so payloads such as arrays or tuples are
        /// hashed by content rather than by reference.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality for IStructuralEquatable. It returns false for any object that is
        /// not a PropertySource&lt;a&gt; or has a different tag, then compares payloads with comp.
        /// For BindingValue, sources go through comp but paths use ordinal string.Equals, so comp's
        /// rules never reach the path.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
                return obj == null;
            PropertySource<a> propertySource = obj as PropertySource<a>;
            if (propertySource != null)
            {
                int num1 = this._tag;
                int num2 = propertySource._tag;
                if (num1 == num2)
                {
                    switch (this.Tag)
                    {
                        // Tag 0 has no payload, so matching tags alone mean equal; control falls
                        // through to return true.
                        case 0:
                            break;
                        case 1:
                            var justValue1 = (PropertySource<a>.JustValue) this;
                            var justValue2 = (PropertySource<a>.JustValue) propertySource;
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(
                                comp, 
                                justValue1.item, 
                                justValue2.item);
                        case 2:
                            var reactiveValue1 = (PropertySource<a>.ReactiveValue) this;
                            var reactiveValue2 = (PropertySource<a>.ReactiveValue) propertySource;
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IReactive<a>>(comp,
                                reactiveValue1.item, reactiveValue2.item);
                        case 3:
                            var bindingValue1 = (PropertySource<a>.BindingValue) this;
                            var bindingValue2 = (PropertySource<a>.BindingValue) propertySource;
                            // The source is compared first, and the path is checked only when the
                            // sources match.
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<object>(comp,
                                bindingValue1._src, bindingValue2._src))
                                return string.Equals(bindingValue1._path, bindingValue2._path);
                            return false;
                        default:
                            break;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Dispatches the same way as the comparer overload, but payloads use F#'s ER equality,
        /// under which a floating-point NaN equals itself. This keeps Equals reflexive for values
        /// used as dictionary keys.
        /// </summary>
        public bool Equals(PropertySource<a> obj)
        {
            if (this == null)
                return obj == null;
            if (obj != null)
            {
                int num1 = this._tag;
                int num2 = obj._tag;
                if (num1 == num2)
                {
                    switch (this.Tag)
                    {
                        case 0:
                            break;
                        case 1:
                            var justValue1 = (PropertySource<a>.JustValue) this;
                            var justValue2 = (PropertySource<a>.JustValue) obj;
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(justValue1.item,
                                justValue2.item);
                        case 2:
                            var reactiveValue1 = (PropertySource<a>.ReactiveValue) this;
                            var reactiveValue2 = (PropertySource<a>.ReactiveValue) obj;
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IReactive<a>>(
                                reactiveValue1.item, reactiveValue2.item);
                        case 3:
                            var bindingValue1 = (PropertySource<a>.BindingValue) this;
                            var bindingValue2 = (PropertySource<a>.BindingValue) obj;
                            // As in the comparer overload, a source mismatch returns false before
                            // the paths are looked at.
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<object>(bindingValue1._src,
                                bindingValue2._src))
                                return string.Equals(bindingValue1._path, bindingValue2._path);
                            return false;
                        default:
                            break;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Anything that is not a PropertySource&lt;a&gt;, including null, is unequal. Otherwise
        /// the typed overload decides, so the two Equals paths give the same answer.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var x = obj as PropertySource<a>;
            if (x != null)
                return this.Equals(x);
            return false;
        }

        /// <summary>
        /// Case 1. Its constructor passes tag 1 to the base, so Tag, IsJustValue and the casts in
        /// Equals and GetHashCode all treat this subclass as case 1.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof (PropertySource<>.JustValueDebugView))]
        [SpecialName]
        public class JustValue : PropertySource<a>
        {
            /// <summary>
            /// Readonly payload. Equality, hashing and the debug view read this internal field
            /// directly, while Item exposes it publicly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly a item;

            [DebuggerNonUserCode]
            internal JustValue(a item)
                : base(1)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public a Item
            {
                [DebuggerNonUserCode]
                get { return this.item; }
            }
        }

        /// <summary>
        /// Case 2, holding the IReactive&lt;a&gt; reference passed to NewReactiveValue; it is fixed
        /// once built.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof (PropertySource<>.ReactiveValueDebugView))]
        [SpecialName]
        public class ReactiveValue : PropertySource<a>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly IReactive<a> item;

            [DebuggerNonUserCode]
            internal ReactiveValue(IReactive<a> item)
                : base(2)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public IReactive<a> Item
            {
                [DebuggerNonUserCode]
                get { return this.item; }
            }
        }

        /// <summary>
        /// Case 3, the only case with two payload fields. Source and Path map to field positions 0
        /// and 1 of the union case.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof (PropertySource<>.BindingValueDebugView))]
        [SpecialName]
        public class BindingValue : PropertySource<a>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly object _src;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string _path;

            [DebuggerNonUserCode]
            internal BindingValue(object _src, string _path)
                : base(3)
            {
                this._src = _src;
                this._path = _path;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public object Source
            {
                [DebuggerNonUserCode]
                get { return this._src; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [DebuggerNonUserCode]
            public string Path
            {
                [DebuggerNonUserCode]
                get { return this._path; }
            }
        }

        /// <summary>
        /// Debugger proxy named by DebuggerTypeProxy on JustValue. The debugger builds it with the
        /// inspected instance and shows Item in place of the hidden item field.
        /// </summary>
        [SpecialName]
        internal class JustValueDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PropertySource<a>.JustValue _obj;

            [DebuggerNonUserCode]
            public JustValueDebugView(PropertySource<a>.JustValue obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public a Item
            {
                [DebuggerNonUserCode]
                get { return this._obj.item; }
            }
        }

        /// <summary>
        /// Proxy for ReactiveValue that shows only the reactive item to the debugger.
        /// </summary>
        [SpecialName]
        internal class ReactiveValueDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PropertySource<a>.ReactiveValue _obj;

            [DebuggerNonUserCode]
            public ReactiveValueDebugView(PropertySource<a>.ReactiveValue obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public IReactive<a> Item
            {
                [DebuggerNonUserCode]
                get { return this._obj.item; }
            }
        }

        /// <summary>
        /// Proxy for BindingValue that shows Source and Path as separate rows, while the raw _src
        /// and _path fields stay hidden by DebuggerBrowsable Never.
        /// </summary>
        [SpecialName]
        internal class BindingValueDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PropertySource<a>.BindingValue _obj;

            [DebuggerNonUserCode]
            public BindingValueDebugView(PropertySource<a>.BindingValue obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public object Source
            {
                [DebuggerNonUserCode]
                get { return this._obj._src; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [DebuggerNonUserCode]
            public string Path
            {
                [DebuggerNonUserCode]
                get { return this._obj._path; }
            }
        }
    }
}
