/*
 * Combines reactive booleans into new reactive booleans. andR and orR hand the first condition to
 * Reactive.bind along with a binder that holds the second condition. For each bool the binder
 * receives, it maps the second condition's observable through a function that has that bool
 * captured. It then wraps the mapped observable back into a reactive whose initial value is false.
 * notR is a plain Reactive.map negation.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
namespace MoNo
{
  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class ReactiveBool
  {
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static IReactive<bool> andR(IReactive<bool> condition1, IReactive<bool> condition2)
    {
      // Example: while condition1 is true, condition2 emitting true then false maps to true then
      // false. While condition1 is false, every condition2 value maps to false.
      return Reactive.bind<bool, IReactive<bool>, bool, IReactive<bool>>((FSharpFunc<bool, IReactive<bool>>) new ReactiveBool.BoolAndBinder(condition2), condition1);
    }

    [CompilationArgumentCounts(new int[] {1, 1})]
    public static IReactive<bool> orR(IReactive<bool> condition1, IReactive<bool> condition2)
    {
      // Example: while condition1 is true, every condition2 value maps to true. While condition1
      // is false, condition2's values pass through unchanged.
      return Reactive.bind<bool, IReactive<bool>, bool, IReactive<bool>>((FSharpFunc<bool, IReactive<bool>>) new ReactiveBool.BoolOrBinder(condition2), condition1);
    }

    public static IReactive<bool> notR(IReactive<bool> condition)
    {
      return Reactive.map<bool, bool, IReactive<bool>>(FSharpFunc<bool, bool>.FromConverter(x => !x), condition);
    }

    [Serializable]
    internal partial class BoolIdentityFunc : FSharpFunc<bool, bool>
    {
      internal BoolIdentityFunc()
      {
      }

      /// <summary>
      /// Returns its argument unchanged.
      /// </summary>
      public override bool Invoke(bool x)
      {
        return x;
      }
    }

    [Serializable]
    internal class BoolAndWithFirstFunc : FSharpFunc<bool, bool>
    {
      public bool condition1;

      internal BoolAndWithFirstFunc(bool condition1)
      {
        this.condition1 = condition1;
      }

      public override bool Invoke(bool condition2)
      {
        // The captured first value decides the case: false forces false whatever condition2 is,
        // and true makes condition2 the result.
        if (this.condition1)
          return condition2;
        else
          return false;
      }
    }

    [Serializable]
    internal class BoolAndBinder : FSharpFunc<bool, IReactive<bool>>
    {
      public IReactive<bool> condition2;

      internal BoolAndBinder(IReactive<bool> condition2)
      {
        this.condition2 = condition2;
      }

      /// <summary>
      /// condition1 here is one unwrapped bool, not a reactive, so each call builds a fresh mapping
      /// over the same condition2 source.
      /// </summary>
      public override IReactive<bool> Invoke(bool condition1)
      {
        FSharpFunc<bool, bool> mapping = (FSharpFunc<bool, bool>) new ReactiveBool.BoolAndWithFirstFunc(condition1);
        IObservable<bool> o = (IObservable<bool>) ObservableModule.Map<bool, bool>(mapping, (IObservable<bool>) (object) this.condition2);
        // false is passed as the initial value, before any condition2 value has gone through the
        // mapping.
        return (IReactive<bool>) Reactive.ofObservable<bool>(false, o);
      }
    }

    [Serializable]
    internal class BoolOrWithFirstFunc : FSharpFunc<bool, bool>
    {
      public bool condition1;

      internal BoolOrWithFirstFunc(bool condition1)
      {
        this.condition1 = condition1;
      }

      public override bool Invoke(bool condition2)
      {
        // The captured first value decides the case: true forces true, and false makes condition2
        // the result.
        if (this.condition1)
          return true;
        else
          return condition2;
      }
    }

    [Serializable]
    internal class BoolOrBinder : FSharpFunc<bool, IReactive<bool>>
    {
      public IReactive<bool> condition2;

      internal BoolOrBinder(IReactive<bool> condition2)
      {
        this.condition2 = condition2;
      }

      public override IReactive<bool> Invoke(bool condition1)
      {
        FSharpFunc<bool, bool> mapping = (FSharpFunc<bool, bool>) new ReactiveBool.BoolOrWithFirstFunc(condition1);
        IObservable<bool> o = (IObservable<bool>) ObservableModule.Map<bool, bool>(mapping, (IObservable<bool>) (object) this.condition2);
        // As in the and case, false is the initial value, even when the captured condition1 is
        // true.
        return (IReactive<bool>) Reactive.ofObservable<bool>(false, o);
      }
    }
  }
}
