/*
 * Lifts the F# Option type into reactives. bind and map apply a function only to Some values, and
 * None passes through either as a constant None reactive or as a None value. The tuple functions
 * build on bind, nesting one binder per source, so each level captures the values already
 * unwrapped and the last source is mapped into a tuple with None as its initial value. A None in
 * any source therefore yields None. ofObservableDisposable and mapToDisposable build reactives
 * over IDisposable options, handing Reactive.OfObservable a disposer that disposes the value
 * inside Some and skips None.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
namespace MoNo
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class ReactiveOption
  {
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static IReactive<FSharpOption<b>> bind<a, b>(FSharpFunc<a, IReactive<FSharpOption<b>>> f, IReactive<FSharpOption<a>> x)
    {
      // OptionBindFunc unwraps each option, so f only ever sees plain values, and a None turns
      // into a reactive fixed at None.
      return Reactive.bind<FSharpOption<a>, IReactive<FSharpOption<b>>, FSharpOption<b>, IReactive<FSharpOption<a>>>((FSharpFunc<FSharpOption<a>, IReactive<FSharpOption<b>>>) new ReactiveOption.OptionBindFunc<a, b>(f), x);
    }

    [CompilationArgumentCounts(new int[] {1, 1})]
    public static IReactive<FSharpOption<b>> map<a, b>(FSharpFunc<a, b> f, IReactive<FSharpOption<a>> x)
    {
      // Some values go through f; None stays None.
      return Reactive.map<FSharpOption<a>, FSharpOption<b>, IReactive<FSharpOption<a>>>((FSharpFunc<FSharpOption<a>, FSharpOption<b>>) new ReactiveOption.OptionMapFunc<a, b>(f), x);
    }

    [CompilationArgumentCounts(new int[] {1, 1})]
    public static IReactive<FSharpOption<Tuple<a, b>>> tuple2<a, b>(IReactive<FSharpOption<a>> c, IReactive<FSharpOption<b>> d)
    {
      // Example: c holding Some 1 and d emitting Some "x" gives Some (1, "x"), and d emitting None
      // gives None. If c holds None, the result is a constant None and d is never mapped.
      return ReactiveOption.bind<a, Tuple<a, b>>((FSharpFunc<a, IReactive<FSharpOption<Tuple<a, b>>>>) new ReactiveOption.PairWithSecondBinder<a, b>(d), c);
    }

    [CompilationArgumentCounts(new int[] {1, 1, 1})]
    public static IReactive<FSharpOption<Tuple<a, b, c>>> tuple3<a, b, c>(IReactive<FSharpOption<a>> d, IReactive<FSharpOption<b>> e, IReactive<FSharpOption<c>> f)
    {
      // Binds d, then inside Tuple3Binder binds e, then maps f. The first two unwrapped values
      // travel in the captured binder fields until TripleBuilderFunc builds the tuple.
      return ReactiveOption.bind<a, Tuple<a, b, c>>((FSharpFunc<a, IReactive<FSharpOption<Tuple<a, b, c>>>>) new ReactiveOption.Tuple3Binder<a, b, c>(e, f), d);
    }

    [CompilationArgumentCounts(new int[] {1, 1, 1, 1})]
    public static IReactive<FSharpOption<Tuple<a, b, c, d>>> tuple4<a, b, c, d>(IReactive<FSharpOption<a>> e, IReactive<FSharpOption<b>> f, IReactive<FSharpOption<c>> g, IReactive<FSharpOption<d>> h)
    {
      // Chain of three levels: Tuple4Binder binds f, QuadThirdBinder binds g, and QuadFourthBinder
      // maps h. Example: Some 1, Some 2, Some 3, Some 4 gives Some (1, 2, 3, 4), while a None in
      // e, f or g short-circuits to a constant None.
      return ReactiveOption.bind<a, Tuple<a, b, c, d>>((FSharpFunc<a, IReactive<FSharpOption<Tuple<a, b, c, d>>>>) new ReactiveOption.Tuple4Binder<a, b, c, d>(f, g, h), e);
    }

    [CompilationArgumentCounts(new int[] {1, 1})]
    public static IDisposableReactive<FSharpOption<a>> ofObservableDisposable<a>(FSharpOption<a> init, IObservable<FSharpOption<a>> o) where a : IDisposable
    {
      // The third argument is a DisposeOptionAction. The cast to IDisposableReactive only succeeds
      // if Reactive.OfObservable implements that interface.
      return (IDisposableReactive<FSharpOption<a>>) (object) new Reactive.OfObservable<FSharpOption<a>>(o, init, (FSharpFunc<FSharpOption<a>, Unit>) new ReactiveOption.DisposeOptionAction<a>());
    }

    [CompilationArgumentCounts(new int[] {1, 1})]
    public static IDisposableReactive<FSharpOption<T1>> mapToDisposable<a, T1>(FSharpFunc<a, T1> f, IReactive<FSharpOption<a>> x) where T1 : IDisposable
    {
      // The initial value is None (null in F#'s representation). Each option from x goes through
      // OptionMapToDisposableFunc, so f runs only on Some values and None stays None.
      return ReactiveOption.ofObservableDisposable<T1>((FSharpOption<T1>) null, ObservableModule.Map<FSharpOption<a>, FSharpOption<T1>>((FSharpFunc<FSharpOption<a>, FSharpOption<T1>>) new ReactiveOption.OptionMapToDisposableFunc<a, T1>(f), (IObservable<FSharpOption<a>>) (object) x));
    }

    [Serializable]
    internal class OptionBindFunc<a, b> : FSharpFunc<FSharpOption<a>, IReactive<FSharpOption<b>>>
    {
      /// <summary>
      /// Called only with the value inside a Some.
      /// </summary>
      public FSharpFunc<a, IReactive<FSharpOption<b>>> Selector;

      internal OptionBindFunc(FSharpFunc<a, IReactive<FSharpOption<b>>> selector)
      {
        this.Selector = selector;
      }

      public override IReactive<FSharpOption<b>> Invoke(FSharpOption<a> _arg1)
      {
        FSharpOption<a> fsharpOption;
        // F# represents None as null, so this reference check is the None test.
        if (!object.ReferenceEquals((object) _arg1, (object) null))
        {
          fsharpOption = _arg1;
          return this.Selector.Invoke(fsharpOption.Value);
        }
        else
        {
          var val = (FSharpOption<b>) null;
          // Selector is skipped for None, and a constant reactive holding None takes the place of
          // its result.
          return (IReactive<FSharpOption<b>>) (object) new Reactive.OfValue<FSharpOption<b>>((FSharpOption<b>) val);
        }
      }
    }

    [Serializable]
    internal partial class OptionMapFunc<a, b> : FSharpFunc<FSharpOption<a>, FSharpOption<b>>
    {
      public FSharpFunc<a, b> Mapper;

      internal OptionMapFunc(FSharpFunc<a, b> mapper)
      {
        this.Mapper = mapper;
      }

      public override FSharpOption<b> Invoke(FSharpOption<a> option)
      {
        // Option.map returns None without calling Mapper when the option is None.
        return OptionModule.Map<a, b>(this.Mapper, option);
      }
    }

    /// <summary>
    /// Holds the unwrapped first value so that each later value of the second source can be paired
    /// with it.
    /// </summary>
    [Serializable]
    internal class PairWithFirstFunc<T0, b> : FSharpFunc<b, Tuple<T0, b>>
    {
      public T0 First;

      internal PairWithFirstFunc(T0 first)
      {
        this.First = first;
      }

      public override Tuple<T0, b> Invoke(b second)
      {
        return new Tuple<T0, b>(this.First, second);
      }
    }

    [Serializable]
    internal class OptionPairMapFunc<a, b> : FSharpFunc<FSharpOption<b>, FSharpOption<Tuple<a, b>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<b, Tuple<a, b>> PairMapper;

      internal OptionPairMapFunc(FSharpFunc<b, Tuple<a, b>> pairMapper)
      {
        this.PairMapper = pairMapper;
      }

      /// <summary>
      /// Some b becomes Some (First, b), and None stays None.
      /// </summary>
      public override FSharpOption<Tuple<a, b>> Invoke(FSharpOption<b> option)
      {
        return OptionModule.Map<b, Tuple<a, b>>(this.PairMapper, option);
      }
    }

    /// <summary>
    /// Binder used by tuple2: for one unwrapped first value, it returns a reactive over the second
    /// source whose values are paired with that first value.
    /// </summary>
    [Serializable]
    internal class PairWithSecondBinder<a, T1> : FSharpFunc<a, IReactive<FSharpOption<Tuple<a, T1>>>>
    {
      public IReactive<FSharpOption<T1>> SecondSource;

      internal PairWithSecondBinder(IReactive<FSharpOption<T1>> secondSource)
      {
        this.SecondSource = secondSource;
      }

      public override IReactive<FSharpOption<Tuple<a, T1>>> Invoke(a first)
      {
        FSharpFunc<T1, Tuple<a, T1>> fsharpFunc = (FSharpFunc<T1, Tuple<a, T1>>) new ReactiveOption.PairWithFirstFunc<a, T1>(first);
        FSharpFunc<FSharpOption<T1>, FSharpOption<Tuple<a, T1>>> mapping = (FSharpFunc<FSharpOption<T1>, FSharpOption<Tuple<a, T1>>>) new ReactiveOption.OptionPairMapFunc<a, T1>(fsharpFunc);
        IObservable<FSharpOption<Tuple<a, T1>>> o = (IObservable<FSharpOption<Tuple<a, T1>>>) ObservableModule.Map<FSharpOption<T1>, FSharpOption<Tuple<a, T1>>>(mapping, (IObservable<FSharpOption<T1>>) (object) this.SecondSource);
        // None is passed as the initial value of the paired reactive, before any value from the
        // second source has been mapped.
        var init = (FSharpOption<Tuple<a, T1>>) null;
        return (IReactive<FSharpOption<Tuple<a, T1>>>) Reactive.ofObservable<FSharpOption<Tuple<a, T1>>>(init, o);
      }
    }

    /// <summary>
    /// Holds the first two unwrapped values of tuple3 and appends the third when invoked.
    /// </summary>
    [Serializable]
    internal class TripleBuilderFunc<T0, T1, c> : FSharpFunc<c, Tuple<T0, T1, c>>
    {
      public T0 First;
      public T1 Second;

      internal TripleBuilderFunc(T0 first, T1 second)
      {
        this.First = first;
        this.Second = second;
      }

      public override Tuple<T0, T1, c> Invoke(c third)
      {
        return new Tuple<T0, T1, c>(this.First, this.Second, third);
      }
    }

    [Serializable]
    internal class OptionTripleMapFunc<a, b, c> : FSharpFunc<FSharpOption<c>, FSharpOption<Tuple<a, b, c>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<c, Tuple<a, b, c>> TripleMapper;

      internal OptionTripleMapFunc(FSharpFunc<c, Tuple<a, b, c>> tripleMapper)
      {
        this.TripleMapper = tripleMapper;
      }

      /// <summary>
      /// A None third value stays None, so the tuple is only built when all three values are
      /// present.
      /// </summary>
      public override FSharpOption<Tuple<a, b, c>> Invoke(FSharpOption<c> option)
      {
        return OptionModule.Map<c, Tuple<a, b, c>>(this.TripleMapper, option);
      }
    }

    /// <summary>
    /// Second level of tuple3. It receives the unwrapped second value with the first already
    /// captured, and maps the third source into triples.
    /// </summary>
    [Serializable]
    internal class TripleThirdBinder<T0, b, T2> : FSharpFunc<b, IReactive<FSharpOption<Tuple<T0, b, T2>>>>
    {
      public IReactive<FSharpOption<T2>> ThirdSource;
      public T0 First;

      internal TripleThirdBinder(IReactive<FSharpOption<T2>> thirdSource, T0 first)
      {
        this.ThirdSource = thirdSource;
        this.First = first;
      }

      public override IReactive<FSharpOption<Tuple<T0, b, T2>>> Invoke(b second)
      {
        FSharpFunc<T2, Tuple<T0, b, T2>> fsharpFunc = (FSharpFunc<T2, Tuple<T0, b, T2>>) new ReactiveOption.TripleBuilderFunc<T0, b, T2>(this.First, second);
        FSharpFunc<FSharpOption<T2>, FSharpOption<Tuple<T0, b, T2>>> mapping = (FSharpFunc<FSharpOption<T2>, FSharpOption<Tuple<T0, b, T2>>>) new ReactiveOption.OptionTripleMapFunc<T0, b, T2>(fsharpFunc);
        IObservable<FSharpOption<Tuple<T0, b, T2>>> o = (IObservable<FSharpOption<Tuple<T0, b, T2>>>) ObservableModule.Map<FSharpOption<T2>, FSharpOption<Tuple<T0, b, T2>>>(mapping, (IObservable<FSharpOption<T2>>) (object) this.ThirdSource);
        // None is the initial value here as well, before the third source contributes anything.
        var init = (FSharpOption<Tuple<T0, b, T2>>) null;
        return (IReactive<FSharpOption<Tuple<T0, b, T2>>>) Reactive.ofObservable<FSharpOption<Tuple<T0, b, T2>>>(init, o);
      }
    }

    /// <summary>
    /// First level of tuple3. It captures the first value and binds the second source, so a None
    /// second value yields a constant None and the third source is not mapped.
    /// </summary>
    [Serializable]
    internal class Tuple3Binder<a, T1, T2> : FSharpFunc<a, IReactive<FSharpOption<Tuple<a, T1, T2>>>>
    {
      public IReactive<FSharpOption<T1>> SecondSource;
      public IReactive<FSharpOption<T2>> ThirdSource;

      internal Tuple3Binder(IReactive<FSharpOption<T1>> secondSource, IReactive<FSharpOption<T2>> thirdSource)
      {
        this.SecondSource = secondSource;
        this.ThirdSource = thirdSource;
      }

      public override IReactive<FSharpOption<Tuple<a, T1, T2>>> Invoke(a first)
      {
        return ReactiveOption.bind<T1, Tuple<a, T1, T2>>((FSharpFunc<T1, IReactive<FSharpOption<Tuple<a, T1, T2>>>>) new ReactiveOption.TripleThirdBinder<a, T1, T2>(this.ThirdSource, first), this.SecondSource);
      }
    }

    /// <summary>
    /// Holds the first three unwrapped values of tuple4 and appends the fourth when invoked.
    /// </summary>
    [Serializable]
    internal class QuadBuilderFunc<T0, T1, T2, d> : FSharpFunc<d, Tuple<T0, T1, T2, d>>
    {
      public T0 First;
      public T1 Second;
      public T2 Third;

      internal QuadBuilderFunc(T0 first, T1 second, T2 third)
      {
        this.First = first;
        this.Second = second;
        this.Third = third;
      }

      public override Tuple<T0, T1, T2, d> Invoke(d fourth)
      {
        return new Tuple<T0, T1, T2, d>(this.First, this.Second, this.Third, fourth);
      }
    }

    [Serializable]
    internal class OptionQuadMapFunc<a, b, c, d> : FSharpFunc<FSharpOption<d>, FSharpOption<Tuple<a, b, c, d>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<d, Tuple<a, b, c, d>> QuadMapper;

      internal OptionQuadMapFunc(FSharpFunc<d, Tuple<a, b, c, d>> quadMapper)
      {
        this.QuadMapper = quadMapper;
      }

      /// <summary>
      /// A None fourth value stays None, and Some v becomes the four-element tuple.
      /// </summary>
      public override FSharpOption<Tuple<a, b, c, d>> Invoke(FSharpOption<d> option)
      {
        return OptionModule.Map<d, Tuple<a, b, c, d>>(this.QuadMapper, option);
      }
    }

    /// <summary>
    /// Last level of tuple4. It receives the unwrapped third value, with the first and second
    /// captured, and maps the fourth source into four-element tuples whose initial value is None.
    /// </summary>
    [Serializable]
    internal class QuadFourthBinder<T0, T1, c, T3> : FSharpFunc<c, IReactive<FSharpOption<Tuple<T0, T1, c, T3>>>>
    {
      public IReactive<FSharpOption<T3>> FourthSource;
      public T0 First;
      public T1 Second;

      internal QuadFourthBinder(IReactive<FSharpOption<T3>> fourthSource, T0 first, T1 second)
      {
        this.FourthSource = fourthSource;
        this.First = first;
        this.Second = second;
      }

      public override IReactive<FSharpOption<Tuple<T0, T1, c, T3>>> Invoke(c third)
      {
        FSharpFunc<T3, Tuple<T0, T1, c, T3>> fsharpFunc = (FSharpFunc<T3, Tuple<T0, T1, c, T3>>) new ReactiveOption.QuadBuilderFunc<T0, T1, c, T3>(this.First, this.Second, third);
        FSharpFunc<FSharpOption<T3>, FSharpOption<Tuple<T0, T1, c, T3>>> mapping = (FSharpFunc<FSharpOption<T3>, FSharpOption<Tuple<T0, T1, c, T3>>>) new ReactiveOption.OptionQuadMapFunc<T0, T1, c, T3>(fsharpFunc);
        IObservable<FSharpOption<Tuple<T0, T1, c, T3>>> o = (IObservable<FSharpOption<Tuple<T0, T1, c, T3>>>) ObservableModule.Map<FSharpOption<T3>, FSharpOption<Tuple<T0, T1, c, T3>>>(mapping, (IObservable<FSharpOption<T3>>) (object) this.FourthSource);
        var init = (FSharpOption<Tuple<T0, T1, c, T3>>) null;
        return (IReactive<FSharpOption<Tuple<T0, T1, c, T3>>>) Reactive.ofObservable<FSharpOption<Tuple<T0, T1, c, T3>>>(init, o);
      }
    }

    /// <summary>
    /// Second level of tuple4. It captures the second value alongside the first and binds the third
    /// source, passing the fourth source down to QuadFourthBinder.
    /// </summary>
    [Serializable]
    internal class QuadThirdBinder<T0, b, T2, T3> : FSharpFunc<b, IReactive<FSharpOption<Tuple<T0, b, T2, T3>>>>
    {
      public IReactive<FSharpOption<T2>> ThirdSource;
      public IReactive<FSharpOption<T3>> FourthSource;
      public T0 First;

      internal QuadThirdBinder(IReactive<FSharpOption<T2>> thirdSource, IReactive<FSharpOption<T3>> fourthSource, T0 first)
      {
        this.ThirdSource = thirdSource;
        this.FourthSource = fourthSource;
        this.First = first;
      }

      public override IReactive<FSharpOption<Tuple<T0, b, T2, T3>>> Invoke(b second)
      {
        return ReactiveOption.bind<T2, Tuple<T0, b, T2, T3>>((FSharpFunc<T2, IReactive<FSharpOption<Tuple<T0, b, T2, T3>>>>) new ReactiveOption.QuadFourthBinder<T0, b, T2, T3>(this.FourthSource, this.First, second), this.ThirdSource);
      }
    }

    /// <summary>
    /// First level of tuple4. It captures the first value and binds the second source, carrying the
    /// third and fourth sources down through QuadThirdBinder.
    /// </summary>
    [Serializable]
    internal class Tuple4Binder<a, T1, T2, T3> : FSharpFunc<a, IReactive<FSharpOption<Tuple<a, T1, T2, T3>>>>
    {
      public IReactive<FSharpOption<T1>> SecondSource;
      public IReactive<FSharpOption<T2>> ThirdSource;
      public IReactive<FSharpOption<T3>> FourthSource;

      internal Tuple4Binder(IReactive<FSharpOption<T1>> secondSource, IReactive<FSharpOption<T2>> thirdSource, IReactive<FSharpOption<T3>> fourthSource)
      {
        this.SecondSource = secondSource;
        this.ThirdSource = thirdSource;
        this.FourthSource = fourthSource;
      }

      public override IReactive<FSharpOption<Tuple<a, T1, T2, T3>>> Invoke(a first)
      {
        return ReactiveOption.bind<T1, Tuple<a, T1, T2, T3>>((FSharpFunc<T1, IReactive<FSharpOption<Tuple<a, T1, T2, T3>>>>) new ReactiveOption.QuadThirdBinder<a, T1, T2, T3>(this.ThirdSource, this.FourthSource, first), this.SecondSource);
      }
    }

    [Serializable]
    internal class DisposeAction<a> : FSharpFunc<a, Unit> where a : IDisposable
    {
      internal DisposeAction()
      {
      }

      /// <summary>
      /// Disposes the given resource. It returns null, which is how F# represents the unit value.
      /// </summary>
      public override Unit Invoke(a disposable)
      {
        a resource = disposable;
        resource.Dispose();
        return (Unit) null;
      }
    }

    [Serializable]
    internal class DisposeOptionAction<a> : FSharpFunc<FSharpOption<a>, Unit> where a : IDisposable
    {
      internal DisposeOptionAction()
      {
      }

      public override Unit Invoke(FSharpOption<a> option)
      {
        // A null option is None, so there is nothing to dispose. For Some, Option.iter runs
        // DisposeAction on the contained value exactly once.
        if (!object.ReferenceEquals((object) option, (object) null))
        {
          OptionModule.Iterate<a>((FSharpFunc<a, Unit>) new ReactiveOption.DisposeAction<a>(), option);
          return (Unit) null;
        }
        else
          return (Unit) null;
      }
    }

    [Serializable]
    internal partial class OptionMapToDisposableFunc<a, T1> : FSharpFunc<FSharpOption<a>, FSharpOption<T1>> where T1 : IDisposable
    {
      /// <summary>
      /// Same role as OptionMapFunc, but T1 is constrained to IDisposable, which
      /// ofObservableDisposable requires of the option's contents.
      /// </summary>
      public FSharpFunc<a, T1> Mapper;

      internal OptionMapToDisposableFunc(FSharpFunc<a, T1> mapper)
      {
        this.Mapper = mapper;
      }

      public override FSharpOption<T1> Invoke(FSharpOption<a> option)
      {
        return OptionModule.Map<a, T1>(this.Mapper, option);
      }
    }
  }
}
