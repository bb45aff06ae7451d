/*
 * Represents a value that is one of two cases, Success or Failure, each holding one item, and
 * gives it structural equality, hashing and ordering over that item. Instances come from
 * NewSuccess and NewFailure. The cases are nested subclasses, and Tag, IsSuccess and IsFailure
 * read the runtime type rather than a stored field. Equality, hashing and comparison first split
 * on Tag and then pass the two items to the F# core generic helpers, so results follow the items'
 * own equality and ordering. Debugger views show the value through F# structured formatting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using FSharp = Microsoft.FSharp.Core;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace MoNo
{
/// <summary>
/// The constructor is internal, so only this assembly can derive from the class. Callers elsewhere
/// build values with NewSuccess or NewFailure and inspect them through Tag, IsSuccess, IsFailure or
/// a type test on the nested cases.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class Either<TSuccess,TFailure> : IEquatable<Either<TSuccess,TFailure>>, IStructuralEquatable, IComparable<Either<TSuccess,TFailure>>, IComparable, IStructuralComparable {
[DebuggerNonUserCode]
internal Either() {
}
[SpecialName]
[DebuggerNonUserCode]
internal object __DebugDisplay() {
    // Formats this value with the F# %A structured format, so the debugger display shows the case
    // and its item.
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<MoNo.Either<TSuccess, TFailure>, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<MoNo.Either<TSuccess, TFailure>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
  }
public int CompareTo(Either<TSuccess,TFailure> obj) {
    // Uses the F# generic comparer, so items are ordered by their own IComparable or structural
    // ordering.
    return this.CompareWith(obj, LanguagePrimitives.GenericComparer);
}
public int CompareTo(object obj) {
    // A non-Either argument makes the cast throw InvalidCastException. A null argument casts to
    // null, and CompareWith then returns 1.
    return this.CompareTo((Either<TSuccess,TFailure>)obj);
}
public int CompareTo(object obj, IComparer comp) {
    return this.CompareWith((Either<TSuccess,TFailure>)obj, comp);
}
private int CompareWith(Either<TSuccess,TFailure> other, IComparer comp) {
    // Any instance sorts after null.
    if (other == null) {
        return 1;
    }
    int thisTag = this.Tag;
    int otherTag = other.Tag;
    // Tags are 0 for Success and 1 for Failure. Comparing a Success with a Failure yields -1, and
    // the reverse yields 1, so every Success orders before every Failure whatever the items are.
    if (thisTag != otherTag) {
        return thisTag - otherTag;
    }
    // The tags are equal here, so casting other to the same case as this cannot fail.
    Either<TSuccess,TFailure>.Success success = this as Either<TSuccess,TFailure>.Success;
    if (success != null) {
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<TSuccess>(comp, success.item, ((Either<TSuccess,TFailure>.Success)other).item);
    }
    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<TFailure>(comp, ((Either<TSuccess,TFailure>.Failure)this).item, ((Either<TSuccess,TFailure>.Failure)other).item);
}
public int GetHashCode(IEqualityComparer comp) {
    Either<TSuccess,TFailure>.Success success = this as Either<TSuccess,TFailure>.Success;
    if (success != null) {
        // Mixes the case tag into the item hash, so a Success and a Failure holding equal items
        // usually hash differently.
        return CombineHash(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TSuccess>(comp, success.item));
    }
    return CombineHash(1, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TFailure>(comp, ((Either<TSuccess,TFailure>.Failure)this).item));
}
/// <summary>
/// Example: tag 1 with item hash 10 gives -1640531527 + (10 + (64 + 0)) = -1640531453. Tag 0 adds
/// nothing, so a Success hash is the constant plus the item hash. The arithmetic wraps on overflow
/// in the default unchecked context.
/// </summary>
private static int CombineHash(int tag, int itemHash) {
    return -1640531527 + (itemHash + ((tag << 6) + (tag >> 2)));
}
public sealed override int GetHashCode() {
    // Routes through the comparer overload with the F# generic equality comparer, so the
    // tag-plus-item scheme above applies.
    return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
}
public bool Equals(object obj, IEqualityComparer comp) {
    Either<TSuccess,TFailure> other = obj as Either<TSuccess,TFailure>;
    // Different tags mean different cases, which are never equal. This check also guards the casts
    // below.
    if (other == null || this.Tag != other.Tag) {
        return false;
    }
    Either<TSuccess,TFailure>.Success success = this as Either<TSuccess,TFailure>.Success;
    if (success != null) {
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TSuccess>(comp, success.item, ((Either<TSuccess,TFailure>.Success)other).item);
    }
    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TFailure>(comp, ((Either<TSuccess,TFailure>.Failure)this).item, ((Either<TSuccess,TFailure>.Failure)other).item);
}
public bool Equals(Either<TSuccess,TFailure> obj) {
    if (obj == null || this.Tag != obj.Tag) {
        return false;
    }
    Either<TSuccess,TFailure>.Success success = this as Either<TSuccess,TFailure>.Success;
    if (success != null) {
        // Uses the ER form of F# generic equality, under which a NaN item equals itself, so
        // equality stays reflexive for floating-point items.
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TSuccess>(success.item, ((Either<TSuccess,TFailure>.Success)obj).item);
    }
    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TFailure>(((Either<TSuccess,TFailure>.Failure)this).item, ((Either<TSuccess,TFailure>.Failure)obj).item);
}
public sealed override bool Equals(object obj) {
    Either<TSuccess,TFailure> other = obj as Either<TSuccess,TFailure>;
    // Null or any non-Either object yields false; otherwise the typed overload decides.
    if (other != null) {
        return this.Equals(other);
    }
    return false;
}

    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof(Either<,>.SuccessDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Success : Either<TSuccess,TFailure> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly TSuccess item;
[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
[DebuggerNonUserCode]
public TSuccess Item {
  [DebuggerNonUserCode]
  get {
    return this.item;
  }
}

  [DebuggerNonUserCode]
internal Success(TSuccess item) {
  this.item = item;
}}
    
    [Serializable]
    [SpecialName]
    [DebuggerTypeProxy(typeof(Either<,>.FailureDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Failure : Either<TSuccess,TFailure> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly TFailure item;
[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
[DebuggerNonUserCode]
public TFailure Item {
  [DebuggerNonUserCode]
  get {
    return this.item;
  }
}

  [DebuggerNonUserCode]
internal Failure(TFailure item) {
  this.item = item;
}}
    
[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
public static Either<TSuccess,TFailure> NewSuccess(TSuccess item) {
  return new Either<TSuccess,TFailure>.Success(item);
}
[DebuggerNonUserCode]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsSuccess {
[DebuggerNonUserCode]
  get {
    return this is Either<TSuccess,TFailure>.Success;
  }
}
[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
public static Either<TSuccess,TFailure> NewFailure(TFailure item) {
  return new Either<TSuccess,TFailure>.Failure(item);
}
[DebuggerNonUserCode]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public bool IsFailure {
[DebuggerNonUserCode]
  get {
    return this is Either<TSuccess,TFailure>.Failure;
  }
}
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
[DebuggerNonUserCode]
public int Tag {
[DebuggerNonUserCode]
  get {
    // Derived from the runtime type: Failure gives 1, and everything else, including Success,
    // gives 0. Ordering and hashing depend on these two numbers.
    return (this is Either<TSuccess,TFailure>.Failure) ? 1 : 0;
  }
}

    
[SpecialName]
internal class SuccessDebugView {
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal MoNo.Either<TSuccess,TFailure>.Success _obj;
[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
[DebuggerNonUserCode]
public TSuccess Item {
[DebuggerNonUserCode]
  get {
    return this._obj.item;
  }
}

[DebuggerNonUserCode]
public SuccessDebugView(MoNo.Either<TSuccess,TFailure>.Success obj) {
  this._obj = obj;
}}
[SpecialName]
internal class FailureDebugView {
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal MoNo.Either<TSuccess,TFailure>.Failure _obj;
[CompilationMapping(SourceConstructFlags.Field, 1, 0)]
[DebuggerNonUserCode]
public TFailure Item {
[DebuggerNonUserCode]
  get {
    return this._obj.item;
  }
}

[DebuggerNonUserCode]
public FailureDebugView(MoNo.Either<TSuccess,TFailure>.Failure obj) {
  this._obj = obj;
}}
}
}
