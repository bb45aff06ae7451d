/*
 * Extension methods that let C# code transform IReactive values with plain delegates. Each method
 * wraps its delegate in a FuncAdapters type before calling the F# Reactive, ReactiveOption or
 * Observable functions.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Adapters;

namespace MoNo.CSharpUtils
{
	public static class ReactiveUtil
	{
		public static IReactive<TB> Map<TA, TB>(this IReactive<TA> self, Func<TA, TB> f)
		{
			FSharpFunc<TA, TB> f1 = new FuncAdapters.MapFuncAdapter<TA, TB>(f);
			// The cast to IObservable lets ObservableModule.Map take self. The mapped stream is
			// then wrapped back into a reactive, with default(TB) as the first argument, for
			// example 0 for int or null for a class.
			var mappedObs = ObservableModule.Map(f1, (IObservable<TA>)self);
			return Reactive.ofObservable(default(TB), mappedObs);
		}
		public static IReactive<FSharpOption<TB>>
			MapSome<TA, TB>(
				this IReactive<FSharpOption<TA>> self, Func<TA, TB> f) =>
			ReactiveOption.map<TA, TB>(new FuncAdapters.MapOptionFuncAdapter<TA, TB>(f), self);
		public static IReactive<TB> Bind<TA, TB>(
			this IReactive<TA> self, Func<TA, IReactive<TB>> f) =>
			Reactive.bind<TA, IReactive<TB>, TB, IReactive<TA>>(new FuncAdapters.BindFuncAdapter<TA, TB>(f), self);
		public static IReactive<FSharpOption<TB>> BindSome<TA, TB>(
			this IReactive<FSharpOption<TA>> self, Func<TA, IReactive<FSharpOption<TB>>> f) =>
			ReactiveOption.bind<TA, TB>(new FuncAdapters.BindOptionFuncAdapter<TA, TB>(f), self);

		public static IDisposableReactive<TB> MapToDisposable<TA, TB>(
			this IReactive<TA> self, Func<TA, TB> f)
			where TB : IDisposable
		{
			FSharpFunc<TA, TB> f1 = new FuncAdapters.MapToDisposableFuncAdapter<TA, TB>(f);
			var mappedObs = ObservableModule.Map(f1, (IObservable<TA>)self);
			// Same path as Map, but through the disposable variant, so the result is typed
			// IDisposableReactive; the IDisposable constraint on TB is what this call requires.
			return Reactive.ofObservableDisposable(default(TB), mappedObs);
		}
		public static IDisposableReactive<FSharpOption<TB>>
			MapSomeToDisposable<TA, TB>(
				this IReactive<FSharpOption<TA>> self, Func<TA, TB> f)
			where TB : IDisposable =>
			ReactiveOption.mapToDisposable<TA, TB>(new FuncAdapters.MapOptionToDisposableFuncAdapter<TA, TB>(f), self);

		public static IReactiveW<TA> ToTwoWay<TA>(this IReactive<TA> self, Action<TA> setter) {
			FSharpFunc<TA, Unit> setter1 = new FuncAdapters.SetterFuncAdapter<TA>(setter);
			// The setter is not called here; both self and the wrapped setter are handed to
			// TwoWayReactive.
			return new Reactive.TwoWayReactive<TA>(self, setter1);
		}
	}
}
