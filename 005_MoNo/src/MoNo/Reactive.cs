/*
 * Provides mutable value cells that raise PropertyChanged and push to observers when their value
 * changes, plus variants that dispose replaced values or wrap an F# option. It also holds a binary
 * min-heap priority queue that reports every element move through an overridable hook.
 * PriorityMapQueue uses that hook to keep a value-to-index map, so it can find, remove or
 * reprioritise entries by value. The remaining types adapt .NET delegates to curried F# functions
 * and package computations that report through an IProgressToken, and Progress.Run nests a
 * weighted sub-token around one such computation.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using FSharp = Microsoft.FSharp.Core;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Adapters;

namespace MoNo
{
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class Reactive<a> : IReactiveW<a>, IRef<a> {
internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> changed;
  internal a currentValue;
  /// <summary>
  /// When false, which is the default, assigning a value that Object.Equals the current one is
  /// ignored entirely: the hook does not run and no events fire.
  /// </summary>
  internal bool notifyEquivalent;
    public Reactive(a init) {
        this.changed = new FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>();
        this.currentValue = init;
    }
    public bool NotifyEquivalent {
        get {
            return this.notifyEquivalent;
        }
        set {
            this.notifyEquivalent = value;
        }
    }
    public a Val {
        get {
            return this.currentValue;
        }
        set {
            bool shouldNotify;
            if (this.notifyEquivalent) {
                shouldNotify = true;
            } else {
                // Object.Equals handles null on either side, so setting null over null does
                // nothing unless NotifyEquivalent is set.
                shouldNotify = !Object.Equals((value), this.currentValue);
            }
            if (shouldNotify) {
                // The hook runs before the store, so the stored value is still the old one while
                // it runs. It receives both the old and new values, which DisposableReactive uses
                // to decide what to dispose.
                this.OnPropertyChanging(this.currentValue, value);
                a oldval = this.currentValue;
                this.currentValue = value;
                // Walks the list by hand: TailOrNull is null only past the last cell, so each
                // name, in list order, gets exactly one event. With the default list ["Val"] one
                // event fires; with ReactiveOption's ["Obj"; "Val"], Obj fires and then Val.
                FSharpList<string> names = this.NotifyingPropertyNames;
                FSharpList<string> rest = names.TailOrNull;
                while (rest != null) {
                    string name = names.HeadOrDefault;
                    this.changed.Trigger(this, new ReactivePropertyChangedEventArgs(name, oldval, value));
                    names = rest;
                    rest = names.TailOrNull;
                }
            }
        }
    }
    public virtual FSharpList<string> NotifyingPropertyNames {
        get {
            return FSharpList<string>.Cons("Val", FSharpList<string>.Empty);
        }
    }
    public virtual void OnPropertyChanging(a _arg1, a _arg2) {
    }
    /// <summary>
    /// The read-only and read-write interface views share the same state. The IRefW setter goes
    /// through Val, so the notification rules still apply.
    /// </summary>
    a IRef<a>.Val {
        get {
            return this.currentValue;
        }
    }
    a IRefW<a>.Val {
        get {
            return this.currentValue;
        }
        set {
            this.Val = value;
        }
    }
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
        add {
            this.changed.Publish.AddHandler(value);
        }
        remove {
            this.changed.Publish.RemoveHandler(value);
        }
    }
    /// <summary>
    /// The subscriber gets the current value at once, then each new value of "Val".
    /// </summary>
    IDisposable IObservable<a>.Subscribe(IObserver<a> observer) {
        // Only "Val" events are forwarded, so a ReactiveOption subscriber gets one call per change
        // rather than one per name. The handler reads currentValue at event time rather than
        // taking the new value from the event.
        PropertyChangedEventHandler handler = (sender, e) => {
            if (e.PropertyName == "Val") observer.OnNext(this.currentValue);
        };
        // The current value is pushed before the handler is attached, so a change the observer
        // makes inside this first OnNext is not delivered to it.
        observer.OnNext(this.currentValue);
        this.changed.Publish.AddHandler(handler);
        return new Reactive.TupleSubscription(handler, this.changed.Publish);
    }
}
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class DisposableReactive<a> : Reactive<a>, IDisposableReactive<a> where a : IDisposable {
    public DisposableReactive(a init) : base(init) {
    }
/// <summary>
/// Runs only when Val actually changes, unless NotifyEquivalent is set. Assigning the same instance
/// while NotifyEquivalent is true does not dispose that instance, since it is kept.
/// </summary>
public override void OnPropertyChanging(a oldval, a _arg1) {
        // Example: replacing A with B disposes A before B is stored, and replacing A with null
        // also disposes A. A null old value is skipped.
        if (!(Object.ReferenceEquals((oldval), null)) && !Object.ReferenceEquals(oldval, _arg1)) {
            a oldval1 = oldval;
            oldval1.Dispose();
        }
    }
    void IDisposable.Dispose() {
        // The disposed value stays stored in Val. A cell holding null is left untouched.
        if (!(Object.ReferenceEquals((this.Val), null))) {
            a value = this.Val;
            value.Dispose();
        }
    }
}
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class ReactiveOption<a> : Reactive<FSharpOption<a>> where a : class {
    public ReactiveOption() : base(null) {
    }
    public ReactiveOption(FSharpOption<a> init) : base(init) {
    }
    public override FSharpList<string> NotifyingPropertyNames {
        get {
            return FSharpList<string>.Cons("Obj", base.NotifyingPropertyNames);
        }
    }
    public a Obj {
        get {
            // DefaultArg yields the Some payload or default(a), which is null because a is a
            // class. None and Some(null) therefore both read as null.
            return Operators.DefaultArg<a>(this.Val, default(a));
        }
        set {
            FSharpOption<a> option;
            // Null maps to None, so assigning through Obj never stores Some(null). Setting Obj
            // raises both the Obj and Val events through the Val setter.
            if (Object.ReferenceEquals((value), null)) {
                option = null;
            } else {
                option = FSharpOption<a>.Some(value);
            }
            this.Val = option;
        }
    }
}
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class PriorityQueue<a> : IEnumerable, IEnumerable<a> {
/// <summary>
/// Curried comparer invoked with two arguments through InvokeFast; only the sign of its result is
/// used.
/// </summary>
internal FSharpFunc<a, FSharpFunc<a, int>> comparison;
/// <summary>
/// Binary heap storage. The children of index i sit at 2i+1 and 2i+2 and its parent at (i-1)/2, and
/// a parent never compares greater than either child. Enumeration yields this heap order, not
/// sorted order.
/// </summary>
internal List<a> _buffer;
    /// <summary>
    /// comparison orders the elements; the smallest is kept first.
    /// </summary>
    public PriorityQueue(FSharpFunc<a, FSharpFunc<a, int>> comparison) {
        this.comparison = comparison;
        this._buffer = new List<a>();
    }
    public int Count {
        get {
            return this._buffer.Count;
        }
    }
    /// <summary>
    /// Reports a move of elem from oldIndex to newIndex in the heap; -1 stands for outside it.
    /// </summary>
    public virtual void OnRearranged(a elem, int oldIndex, int newIndex) {
    }
    public IEnumerator<a> GetEnumerator() {
        return this._buffer.GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator() {
        return this._buffer.GetEnumerator();
    }
/// <summary>
/// Appends at the end and sifts up. Example with buffer [1,5,3] and elem 2: i=3, whose parent at
/// index 1 holds 5. Since 2&lt;5 they swap to [1,2,3,5], and 5 is reported moving 1→3. Then 2
/// against 1 stops, and 2 is reported -1→1. Each displaced parent is reported at its new slot, and
/// the new element is reported last.
/// </summary>
public void Enqueue(a elem) {
        this._buffer.Add(elem);
        int i = this._buffer.Count - 1;
        int j = (i - 1) / 2;
        // The i != 0 test stops at the root. There (0-1)/2 truncates to 0, so j would point at i
        // itself.
        while (i != 0 && FSharpFunc<a, a>.InvokeFast<int>(this.comparison, this._buffer[i], this._buffer[j]) < 0) {
            this.swap(i, j);
            this.OnRearranged(this._buffer[i], j, i);
            i = j;
            j = (i - 1) / 2;
        }
        this.OnRearranged(this._buffer[i], -1, i);
    }
    /// <summary>
    /// index must be below Count, or the List indexer throws. Reports the removed element leaving
    /// (index→-1), moves the last element into the hole, then sifts it down and, if needed, up.
    /// </summary>
    public void RemoveAt(int index) {
        PriorityQueue<a> queue = this;
        this.OnRearranged(this._buffer[index], index, -1);
        this._buffer[index] = this._buffer[this._buffer.Count - 1];
        this._buffer.RemoveAt(this._buffer.Count - 1);
        // When index was the last slot, num equals index, so both loops are skipped and the final
        // report is suppressed because nothing moved.
        int num = this._buffer.Count;
        int i = index;
        int j = 2 * i + 1;
        bool pickRight;
        // Chooses the smaller child; the right child wins only when the left compares strictly
        // greater.
        if (j + 1 < num) {
            pickRight = FSharpFunc<a, a>.InvokeFast<int>(queue.comparison, queue._buffer[j], queue._buffer[j + 1]) > 0;
        } else {
            pickRight = false;
        }
        if (pickRight) {
            j = j + 1;
        }
        while (true) {
            bool sinks;
            if (j < num) {
                // Stops once the moved element is no larger than its smaller child, or once it has
                // no children.
                sinks = FSharpFunc<a, a>.InvokeFast<int>(queue.comparison, queue._buffer[i], queue._buffer[j]) > 0;
            } else {
                sinks = false;
            }
            if (!sinks) {
                break;
            }
            queue.swap(i, j);
            // After the swap, buffer[i] is the child that rose, so the report is that child moving
            // j→i. The sinking element is reported only once it settles.
            queue.OnRearranged(queue._buffer[i], j, i);
            i = j;
            j = 2 * i + 1;
            bool pickRightNext;
            if (j + 1 < num) {
                pickRightNext = FSharpFunc<a, a>.InvokeFast<int>(queue.comparison, queue._buffer[j], queue._buffer[j + 1]) > 0;
            } else {
                pickRightNext = false;
            }
            if (pickRightNext) {
                j = j + 1;
            }
        }
        // Sifting up is needed when the former last element lands under a parent larger than
        // itself, which can happen when it is moved into a different subtree.
        while (i > 0 && i < num && FSharpFunc<a, a>.InvokeFast<int>(queue.comparison, queue._buffer[i], queue._buffer[(i - 1) / 2]) < 0) {
            int parent = (i - 1) / 2;
            queue.swap(i, parent);
            queue.OnRearranged(queue._buffer[i], parent, i);
            i = parent;
        }
        // The settled element came from old index num, the former last slot. Example: RemoveAt(0)
        // on [1,2,3,5] reports 1 as 0→-1, 2 as 1→0 and then 5 as 3→1, leaving [2,5,3].
        if (i != num) {
            queue.OnRearranged(queue._buffer[i], num, i);
        }
    }
    [CompilationArgumentCounts(new[] { 1, 1 })]
    internal void swap(int i, int j) {
        a tmp = this._buffer[j];
        this._buffer[j] = this._buffer[i];
        this._buffer[i] = tmp;
    }
}
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class PriorityQueue<priority, value> : PriorityQueue<Tuple<priority, value>> {
    /// <summary>
    /// Orders (priority, value) tuples with PriorityQueueHelpers.PairComparer. The two-argument
    /// Enqueue builds the tuple.
    /// </summary>
    public PriorityQueue() : base(new PriorityQueueHelpers.PairComparer<priority, value>()) {
    }
    public void Enqueue(priority a, value b) {
        this.Enqueue(new Tuple<priority, value>(a, b));
    }
}
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class PriorityMapQueue<priority, value> : PriorityQueue<Tuple<priority, value>> {
/// <summary>
/// Maps each value to its current heap index, keyed by the value type's default equality. It stays
/// current because the base reports every placement, move and removal through OnRearranged.
/// </summary>
internal Dictionary<value, int> _value2index;
    public PriorityMapQueue() : base(new PriorityQueueHelpers.PairCurryComparerFunc<priority, value>()) {
        this._value2index = new Dictionary<value, int>();
    }
    /// <summary>
    /// Index -1 means the element left the heap, so its key is dropped. Any other index overwrites
    /// the entry, which also covers first insertion.
    /// </summary>
    public override void OnRearranged(Tuple<priority, value> _arg1, int oldIndex, int newIndex) {
        value key = _arg1.Item2;
        if (newIndex == -1) {
            this._value2index.Remove(key);
        } else {
            this._value2index[key] = newIndex;
        }
    }
    public bool Contains(value a) {
        return this._value2index.ContainsKey(a);
    }
    public bool Remove(value a) {
        // Removal by value is a dictionary lookup followed by RemoveAt's sift, with no scan of the
        // buffer.
        int index = 0;
        bool found = this._value2index.TryGetValue(a, out index);
        if (found) {
            this.RemoveAt(index);
        }
        return found;
    }
    /// <summary>
    /// Acts as insert-or-decrease-key. A new value is added and true is returned. An existing value
    /// is replaced only when the new priority is strictly lower by
    /// Comparer&lt;priority&gt;.Default; otherwise the queue is unchanged and false is returned.
    /// Example: with X at priority 5, Enqueue(3, X) replaces it and returns true, while Enqueue(5,
    /// X) returns false.
    /// </summary>
    public bool Enqueue(priority a, value b) {
        int index = 0;
        bool found = this._value2index.TryGetValue(b, out index);
        if (!found) {
            this.Enqueue(new Tuple<priority, value>(a, b));
            return true;
        } else {
            if (Comparer<priority>.Default.Compare(a, this._buffer[index].Item1) < 0) {
                this.RemoveAt(index);
                this.Enqueue(new Tuple<priority, value>(a, b));
                return true;
            }
        }
        return false;
    }
}
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class ToFSharpFunc {
    public static FSharpFunc<Unit, Unit> FromAction(Action action) {
        return new DelegateWrappers.ActionThunk0(action);
    }
    public static FSharpFunc<T, Unit> FromAction<T>(Action<T> action) {
        return new DelegateWrappers.ActionThunk1<T>(action);
    }
    public static FSharpFunc<T, FSharpFunc<T2, Unit>> FromAction<T, T2>(Action<T, T2> action) {
        return new DelegateWrappers.ActionThunk2<T, T2>(action);
    }
    public static FSharpFunc<T, FSharpFunc<T2, FSharpFunc<T3, Unit>>> FromAction<T, T2, T3>(Action<T, T2, T3> action) {
        return new DelegateWrappers.ActionThunk3<T, T2, T3>(action);
    }
    public static FSharpFunc<T, FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, Unit>>>> FromAction<T, T2, T3, T4>(Action<T, T2, T3, T4> action) {
        return new DelegateWrappers.ActionThunk4<T, T2, T3, T4>(action);
    }
    public static FSharpFunc<Unit, T> FromFunc<T>(Func<T> func) {
        return new DelegateWrappers.FuncThunk0<T>(func);
    }
    public static FSharpFunc<T, T2> FromFunc<T, T2>(Func<T, T2> func) {
        return new DelegateWrappers.FuncThunk1<T, T2>(func);
    }
    public static FSharpFunc<T, FSharpFunc<T2, T3>> FromFunc<T, T2, T3>(Func<T, T2, T3> func) {
        return new DelegateWrappers.FuncThunk2<T, T2, T3>(func);
    }
    public static FSharpFunc<T, FSharpFunc<T2, FSharpFunc<T3, T4>>> FromFunc<T, T2, T3, T4>(Func<T, T2, T3, T4> func) {
        return new DelegateWrappers.FuncThunk3<T, T2, T3, T4>(func);
    }
    public static FSharpFunc<T, FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, T5>>>> FromFunc<T, T2, T3, T4, T5>(Func<T, T2, T3, T4, T5> func) {
        return new DelegateWrappers.FuncThunk4<T, T2, T3, T4, T5>(func);
    }
}
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class Progress<a> {
internal FSharpFunc<IProgressToken, a> computation;
  /// <summary>
  /// Leaves computation null. Progress.ByAction and ByFunc use this constructor and then set the
  /// field directly.
  /// </summary>
  internal Progress() {
    }
  public Progress(FSharpFunc<IProgressToken, a> computation) {
        this.computation = computation;
    }
  public a Run(IProgressToken token) {
        return this.computation.Invoke(token);
    }
  public a Run() {
        // Without a token, the computation receives a fresh NullProgressToken instance rather than
        // null.
        return this.computation.Invoke(new ProgressBridge.NullProgressToken());
    }
}
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[AbstractClass]
[Sealed]
public static class Progress {
    /// <summary>
    /// Returns Progress&lt;Unit&gt;, so action-based steps can be passed to Run like function-based
    /// ones.
    /// </summary>
    public static Progress<Unit> ByAction(Action<IProgressToken> computation) {
        return new Progress<Unit> { computation = new ProgressBridge.ProgressActionFunc(computation) };
    }
    public static Progress<b> ByFunc<b>(Func<IProgressToken, b> computation) {
        return new Progress<b> { computation = new ProgressBridge.ProgressFuncWrapper<b>(computation) };
    }
    /// <summary>
    /// Runs p as a sub-step covering weight of the token's span; the step ends with p.
    /// </summary>
    public static b Run<b>(IProgressToken token, double weight, Progress<b> p) {
        // The sub-token is disposed when p returns or throws, and the method returns p's result.
        using (IProgressToken sub = token.Push(weight, null)) {
            return p.Run(sub);
        }
    }
}
}
