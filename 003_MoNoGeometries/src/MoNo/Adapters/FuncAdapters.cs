/*
 * Wraps .NET Func delegates as F# function values, so that C# lambdas can be handed to code that
 * takes FSharpFunc arguments. Each adapter stores a delegate and its Invoke override passes the
 * argument straight through and returns the delegate's result. The point adapters restrict both
 * types to IPoint3d, and PointNormalToPoint needs no delegate.
 */
using System;

using Microsoft.FSharp.Core;
using MoNo;
using MoNo.Geometries;

namespace MoNo.Adapters
{
	internal static class FuncAdapters
	{
		internal class Point3dMapper<TIn, TOut> : FSharpFunc<TIn, TOut>
			where TIn : IPoint3d
			where TOut : IPoint3d
		{
			/// <summary>
			/// Not checked for null, so a null delegate throws only when Invoke runs.
			/// </summary>
			public Func<TIn, TOut> function;

			internal Point3dMapper(Func<TIn, TOut> function)
			{
				this.function = function;
			}

			public override TOut Invoke(TIn arg)
			{
				return function.Invoke(arg);
			}
		}

		/// <summary>
		/// Forwards exactly like Point3dMapper.
		/// </summary>
		internal class Point3dTransform<TIn, TOut> : FSharpFunc<TIn, TOut>
			where TIn : IPoint3d
			where TOut : IPoint3d
		{
			public Func<TIn, TOut> function;

			internal Point3dTransform(Func<TIn, TOut> function)
			{
				this.function = function;
			}

			public override TOut Invoke(TIn arg)
			{
				return function.Invoke(arg);
			}
		}

		internal class Point3dPredicate<T> : FSharpFunc<T, bool>
			where T : IPoint3d
		{
			public Func<T, bool> function;

			internal Point3dPredicate(Func<T, bool> function)
			{
				this.function = function;
			}

			public override bool Invoke(T arg)
			{
				return function.Invoke(arg);
			}
		}

		internal class FacetPredicate : FSharpFunc<Facet, bool>
		{
			public Func<Facet, bool> function;

			internal FacetPredicate(Func<Facet, bool> function)
			{
				this.function = function;
			}

			public override bool Invoke(Facet arg)
			{
				return function.Invoke(arg);
			}
		}

		internal class PointNormalToPoint : FSharpFunc<PointNormal3f, Point3f>
		{
			internal PointNormalToPoint()
			{
			}

			/// <summary>
			/// Keeps the position and drops the normal.
			/// </summary>
			public override Point3f Invoke(PointNormal3f pn)
			{
				return pn.Point;
			}
		}
	}
}
