/*
 * C# extension overloads that build a Cont from work run through the runner's AsyncRunner. Each
 * overload wraps the delegate in a closure and passes it through Delay. The delegate is therefore
 * not called when ByAsync is called, only when the resulting async starts, and the
 * CancellationToken it receives is read at that point.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Adapters;

namespace MoNo.CSharpUtils
{
	public static class ContRunnerUtil
	{
		public static Cont<ISession, Unit> ByAsync(
			this IContRunner @this, Action<CancellationToken> f) =>
			Cont.ofAsync(@this.AsyncRunner,
				ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
					new RunnerAsyncAdapters.AsyncActionClosure(@this, f)));
		public static Cont<ISession, Unit> ByAsync(
			this IContRunner @this, Func<CancellationToken, Task> f) =>
			Cont.ofAsync(@this.AsyncRunner,
				ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
					new RunnerAsyncAdapters.AsyncTaskClosure(@this, f)));
		public static Cont<ISession, TB> ByAsync<TB>(
			this IContRunner @this, Func<CancellationToken, TB> f) =>
			Cont.ofAsync(@this.AsyncRunner,
				ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
					new RunnerAsyncAdapters.AsyncResultClosure<TB>(@this, f)));
		public static Cont<ISession, TA> ByAsync<TA>(
			this IContRunner @this, Func<CancellationToken, Task<TA>> f) =>
			Cont.ofAsync(@this.AsyncRunner,
				ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
					new RunnerAsyncAdapters.AsyncTaskResultClosure<TA>(@this, f)));
	}
}
