/*
 * Wraps C# delegates as F# function values so they can be handed to F# library functions that take
 * FSharpFunc arguments. Each adapter holds one delegate in a public field, and its Invoke override
 * calls that delegate with the argument and returns its result. The map, bind, option and
 * disposable variants differ only in the function type they present to F#, so a caller picks the
 * adapter whose signature matches what the target F# function expects.
 */
using System;
using Microsoft.FSharp.Core;
using MoNo;

namespace Adapters
{
	internal static class FuncAdapters
	{
		[Serializable]
		internal class MapFuncAdapter<TA, TB> : FSharpFunc<TA, TB>
		{
			public Func<TA, TB> Mapper;

			internal MapFuncAdapter(Func<TA, TB> mapper)
			{
				Mapper = mapper;
			}

			public override TB Invoke(TA value)
			{
				return Mapper(value);
			}
		}

		[Serializable]
		internal class MapOptionFuncAdapter<TA, TB> : FSharpFunc<TA, TB>
		{
			public Func<TA, TB> OptionMapper;

			internal MapOptionFuncAdapter(Func<TA, TB> mapper)
			{
				OptionMapper = mapper;
			}

			public override TB Invoke(TA value)
			{
				return OptionMapper(value);
			}
		}

		[Serializable]
		internal class BindFuncAdapter<TA, TB> : FSharpFunc<TA, IReactive<TB>>
		{
			public Func<TA, IReactive<TB>> Binder;

			internal BindFuncAdapter(Func<TA, IReactive<TB>> binder)
			{
				Binder = binder;
			}

			public override IReactive<TB> Invoke(TA value)
			{
				return Binder(value);
			}
		}

		[Serializable]
		internal class BindOptionFuncAdapter<TA, TB> : FSharpFunc<TA, IReactive<FSharpOption<TB>>>
		{
			public Func<TA, IReactive<FSharpOption<TB>>> OptionBinder;

			internal BindOptionFuncAdapter(Func<TA, IReactive<FSharpOption<TB>>> binder)
			{
				OptionBinder = binder;
			}

			public override IReactive<FSharpOption<TB>> Invoke(TA value)
			{
				return OptionBinder(value);
			}
		}

		[Serializable]
		internal class MapToDisposableFuncAdapter<TA, TB> : FSharpFunc<TA, TB> where TB : IDisposable
		{
			public Func<TA, TB> Mapper;

			internal MapToDisposableFuncAdapter(Func<TA, TB> mapper)
			{
				Mapper = mapper;
			}

			public override TB Invoke(TA value)
			{
				return Mapper(value);
			}
		}

		[Serializable]
		internal class MapOptionToDisposableFuncAdapter<TA, TB> : FSharpFunc<TA, TB> where TB : IDisposable
		{
			public Func<TA, TB> OptionMapper;

			internal MapOptionToDisposableFuncAdapter(Func<TA, TB> mapper)
			{
				OptionMapper = mapper;
			}

			public override TB Invoke(TA value)
			{
				return OptionMapper(value);
			}
		}

		[Serializable]
		internal class SetterFuncAdapter<TA> : FSharpFunc<TA, Unit>
		{
			public Action<TA> setter;

			internal SetterFuncAdapter(Action<TA> setter)
			{
				this.setter = setter;
			}

			public override Unit Invoke(TA value)
			{
				setter(value);
				// F# represents the unit value as null in compiled code, so returning null here is
				// how a C# Action becomes a function returning unit.
				return null;
			}
		}
	}
}
