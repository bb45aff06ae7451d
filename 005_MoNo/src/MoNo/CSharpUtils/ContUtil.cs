/*
 * C# entry points for composing Cont values. Each method wraps its delegates in a continuation
 * object and passes it to Cont.NewCont, so a call such as Map, ContinueWith or Do yields a new
 * Cont built around the previous one. Select and SelectMany let C# LINQ query syntax compile over
 * Cont.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Adapters;

namespace MoNo.CSharpUtils
{
	public static class ContUtil
	{
		public static Cont<ISession, TB> ContinueWith<TA, TB>(
			this Cont<ISession, TA> self,
			Func<TA, Cont<ISession, TB>> f) =>
			Cont<ISession, TB>.NewCont(new ContinuationExtensions.BindContinuation<TB, TA>(self, f));
		/// <summary>
		/// Overloads that extend a Unit Cont take delegates with no parameter. The compiler chooses
		/// between them and the generic overloads by the lambda's parameter count, so x =&gt; ...
		/// binds to the generic overload and () =&gt; ... binds here.
		/// </summary>
		public static Cont<ISession, TA> ContinueWith<TA>(
			this Cont<ISession, Unit> self,
			Func<Cont<ISession, TA>> f) =>
			Cont<ISession, TA>.NewCont(new ContinuationExtensions.LazyContContinuation<TA>(self, f));

		public static Cont<ISession, TB> Map<TA, TB>(
			this Cont<ISession, TA> self,
			Func<TA, TB> f) =>
			Cont<ISession, TB>.NewCont(new ContinuationExtensions.MapContinuation<TB, TA>(self, f));
		public static Cont<ISession, TA> Map<TA>(
			this Cont<ISession, Unit> self,
			Func<TA> f) =>
			Cont<ISession, TA>.NewCont(new ContinuationExtensions.ThunkContinuation<TA>(self, f));

		public static Cont<ISession, Unit> Do<T>(
			this Cont<ISession, T> self,
			Action<T> f) =>
			Cont<ISession, Unit>.NewCont(new ContinuationExtensions.ActionContinuation<T>(self, f));

		public static Cont<ISession, Unit> Do(
			this Cont<ISession, Unit> self,
			Action f) =>
			Cont<ISession, Unit>.NewCont(new ContinuationExtensions.VoidActionContinuation(self, f));

		public static Cont<ISession, Unit> Create(Action f) =>
			Cont<ISession, Unit>.NewCont(new ContinuationExtensions.VoidActionFunction(f));

		public static Cont<ISession, TB> Create<TB>(Func<TB> f) =>
			Cont<ISession, TB>.NewCont(new ContinuationExtensions.ThunkFunction<TB>(f));

		public static Cont<ISession, TA> Create<TA>(Func<Cont<ISession, TA>> f) =>
			Cont<ISession, TA>.NewCont(new ContinuationExtensions.DeferredBindContinuation<TA>(f));

		public static Cont<ISession, TA> FromEvent<TA>(object sender, string eventName)
		{
			// GetEvent searches only public events by name and returns null when none matches;
			// that null is passed on to EventObservable unchecked.
			var theEvent = sender.GetType().GetEvent(eventName);
			return Cont.ofObservable<TA>(new ContinuationExtensions.EventObservable<TA>(sender, theEvent));
		}

		// LINQ methods

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Cont<ISession, TB> Select<TA, TB>(
			this Cont<ISession, TA> self,
			Func<TA, TB> f) =>
			Cont<ISession, TB>.NewCont(new ContinuationExtensions.ProjectContinuation<TB, TA>(self, f));

		/// <summary>
		/// The selector receives both the outer value and the inner result, which is the shape the
		/// compiler emits for a query with two from clauses.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Cont<ISession, T2> SelectMany<TA, TB, T2>(
			this Cont<ISession, TA> c,
			Func<TA, Cont<ISession, TB>> f,
			Func<TA, TB, T2> selector) =>
			Cont<ISession, T2>.NewCont(new ContinuationExtensions.SelectManyContinuation<T2, TA, TB>(c, f, selector));
	}
}
