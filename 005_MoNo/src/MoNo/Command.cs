/*
 * Builds commands, each pairing a reactive canExecute flag with a function that produces a session
 * continuation, and combines them. ofArg and useArg tie a command to an optional reactive
 * argument: the flag also requires the argument to be Some, and the argument's current value is
 * read when the command runs, cancelling through the successor if it is None by then. guardBy
 * narrows the flag with another condition, while apply feeds a given continuation's result into a
 * command's execute function. The nested classes are the function objects and successors behind
 * these; each successor forwards cancel and error unchanged and only changes what happens on
 * continue.
 */
namespace MoNo
{
    using System;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;

    public static partial class Command
    {
        /// <summary>
        /// The command is enabled only while arg is Some, and its execute function reads arg when
        /// it is called, so the value present at that moment is what runs and a None leads to
        /// OnCancel.
        /// </summary>
        public static Command<Unit, a> ofArg<a>(IReactive<FSharpOption<a>> arg)
        {
            FSharpFunc<FSharpOption<a>, bool> isSome = new OptionHasValueFilter<a>();
            // None is null in .NET, so the filter maps each arg value to whether it is Some.
            IObservable<bool> option = ObservableModule.Map(isSome, arg);
            // ReactiveSourceCont casts arg to IRef to read Val, so arg must also implement IRef or
            // the cast throws InvalidCastException when the command executes.
            return new Command<Unit, a>(Reactive.ofObservable(false, option), new ReactiveSourceCont<a>(arg));
        }

        /// <summary>
        /// Example: if cmd continues with "x" and arg holds Some 5 at that moment, the new command
        /// continues with ("x", 5); if arg is None by then, the successor gets OnCancel and the
        /// result is None.
        /// </summary>
        public static Command<b, Tuple<c, a>> useArg<a, b, c>(IReactive<FSharpOption<a>> arg, Command<b, c> cmd)
        {
            FSharpFunc<FSharpOption<a>, bool> isSome = new ArgPresentFilter<a>();
            IObservable<bool> hasArg = ObservableModule.Map(isSome, arg);
            // The command is enabled only when cmd is enabled and arg is Some.
            IReactive<bool> canExecute = ReactiveBool.andR(cmd.canExecuteSource, Reactive.ofObservable(false, hasArg));
            FSharpFunc<Cont<ISession, c>, Cont<ISession, Tuple<c, a>>> pairWithArg = new PairContinuationFactory<a, c>(arg);
            // cmd's execute function runs first; its continuation is then wrapped so that arg is
            // read and paired on continue, not when the command starts.
            return new Command<b, Tuple<c, a>>(canExecute, new ComposedContinuation<a, b, c>(cmd.executeFunc, pairWithArg));
        }

        /// <summary>
        /// The command runs only while canExecute and cmd's own condition both hold.
        /// </summary>
        public static Command<a, b> guardBy<a, b>(IReactive<bool> canExecute, Command<a, b> cmd)
        {
            // Execution is left untouched; only the enable flag is narrowed.
            return new Command<a, b>(ReactiveBool.andR(canExecute, cmd.canExecuteSource), cmd.executeFunc);
        }

        /// <summary>
        /// Monadic bind for session continuations: running the result runs source, and when source
        /// continues with x, f(x) builds the next continuation, which runs with the same final
        /// successor; a cancel or error from source never calls f.
        /// </summary>
        internal static Cont<ISession, b> BindCont<a, b>(FSharpFunc<a, Cont<ISession, b>> f, Cont<ISession, a> source)
        {
            return Cont<ISession, b>.NewCont(new BindContinuation<b, a>(f, source));
        }

        /// Apply a continuation to a command
        public static Command<Unit, b> apply<a, b>(Cont<ISession, a> cont, Command<a, b> cmd)
        {
            // The command shares cmd's enable flag; on execution, cont runs first and its value
            // becomes the argument of cmd's execute function, while a cancel or error from cont
            // reaches the successor without calling cmd.
            return new Command<Unit, b>(cmd.canExecuteSource, new ApplyContinuation<b, a>(cont, cmd));
        }

        internal partial class ConstantCont<a> : FSharpFunc<Unit, Cont<ISession, a>>
        {
            public Cont<ISession, a> cont;

            internal ConstantCont(Cont<ISession, a> cont)
            {
                this.cont = cont;
            }

            /// <summary>
            /// Ignores the unit argument and hands back the same stored continuation on every call.
            /// </summary>
            public override Cont<ISession, a> Invoke(Unit unitVar)
            {
                return cont;
            }
        }

        internal class ContinueWithValue<T> : FSharpFunc<ISuccessor<ISession, T>, FSharpOption<ISession>>
        {
            public T Value;

            internal ContinueWithValue(T value)
            {
                this.Value = value;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, T> callback)
            {
                // Continues at once with the stored value; the successor's result becomes this
                // continuation's result.
                return callback.OnContinue(Value);
            }
        }

        internal partial class IdentityCont<a> : FSharpFunc<a, Cont<ISession, a>>
        {
            internal IdentityCont()
            {
            }

            /// <summary>
            /// Lifts a plain value into a continuation that continues immediately with it, the unit
            /// of BindCont.
            /// </summary>
            public override Cont<ISession, a> Invoke(a x)
            {
                return Cont<ISession, a>.NewCont(new ContinueWithValue<a>(x));
            }
        }

        internal class OptionHasValueFilter<a> : FSharpFunc<FSharpOption<a>, bool>
        {
            internal OptionHasValueFilter()
            {
            }

            public override bool Invoke(FSharpOption<a> option)
            {
                return option != null;
            }
        }

        internal class OptionalContinuation<a> : FSharpFunc<ISuccessor<ISession, a>, FSharpOption<ISession>>
        {
            public FSharpOption<a> x;

            internal OptionalContinuation(FSharpOption<a> x)
            {
                this.x = x;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, a> callback)
            {
                // A None (null) option cancels instead of continuing, and the result is then None.
                if (x != null)
                {
                    return callback.OnContinue(x.Value);
                }
                callback.OnCancel();
                return null;
            }
        }

        internal partial class ReactiveSourceCont<a> : FSharpFunc<Unit, Cont<ISession, a>>
        {
            public IReactive<FSharpOption<a>> arg;

            internal ReactiveSourceCont(IReactive<FSharpOption<a>> arg)
            {
                this.arg = arg;
            }

            public override Cont<ISession, a> Invoke(Unit unitVar)
            {
                // The value is read here, when the execute function is called, not later when the
                // continuation runs.
                return Cont<ISession, a>.NewCont(new OptionalContinuation<a>(((IRef<FSharpOption<a>>)arg).Val));
            }
        }

        internal class ArgPresentFilter<a> : FSharpFunc<FSharpOption<a>, bool>
        {
            internal ArgPresentFilter()
            {
            }

            public override bool Invoke(FSharpOption<a> option)
            {
                return option != null;
            }
        }

        internal class PairWith<c, T> : FSharpFunc<T, Tuple<c, T>>
        {
            public c Value;

            internal PairWith(c value)
            {
                this.Value = value;
            }

            public override Tuple<c, T> Invoke(T item)
            {
                // The stored value goes first, giving the pair in (c, T) order.
                return new Tuple<c, T>(Value, item);
            }
        }

        internal class OptionalPairContinuation<c, a> : FSharpFunc<ISuccessor<ISession, Tuple<c, a>>, FSharpOption<ISession>>
        {
            public FSharpOption<Tuple<c, a>> x;

            internal OptionalPairContinuation(FSharpOption<Tuple<c, a>> x)
            {
                this.x = x;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, Tuple<c, a>> callback)
            {
                // A None pair cancels, and the result is then None.
                if (x != null)
                {
                    return callback.OnContinue(x.Value);
                }
                callback.OnCancel();
                return null;
            }
        }

        internal sealed partial class PairCallbackAdapter<c, a> : ISuccessor<ISession, c>
        {
            public IReactive<FSharpOption<a>> arg;
            public ISuccessor<ISession, Tuple<c, a>> callback;

            void ISuccessor<ISession, c>.OnCancel()
            {
                callback.OnCancel();
            }

            /// <summary>
            /// Pairs the value with arg's value at this moment; with arg None the pair is cancelled.
            /// </summary>
            FSharpOption<ISession> ISuccessor<ISession, c>.OnContinue(c x)
            {
                // Mapping None yields None, which OptionalPairContinuation turns into a cancel.
                FSharpOption<Tuple<c, a>> pair = OptionModule.Map(new PairWith<c, a>(x), ((IRef<FSharpOption<a>>)arg).Val);
                return new OptionalPairContinuation<c, a>(pair).Invoke(callback);
            }

            void ISuccessor<ISession, c>.OnError(Exception error)
            {
                callback.OnError(error);
            }
        }

        internal partial class PairSourceContinuation<a, c> : FSharpFunc<ISuccessor<ISession, Tuple<c, a>>, FSharpOption<ISession>>
        {
            public IReactive<FSharpOption<a>> arg;
            public Cont<ISession, c> source;

            internal PairSourceContinuation(IReactive<FSharpOption<a>> arg, Cont<ISession, c> source)
            {
                this.arg = arg;
                this.source = source;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, Tuple<c, a>> callback)
            {
                // The source runs with an adapter that pairs its value with arg, so arg is only
                // read if and when source continues.
                return source.Item.Invoke(new PairCallbackAdapter<c, a> { arg = arg, callback = callback });
            }
        }

        internal class PairContinuationFactory<a, c> : FSharpFunc<Cont<ISession, c>, Cont<ISession, Tuple<c, a>>>
        {
            public IReactive<FSharpOption<a>> arg;

            internal PairContinuationFactory(IReactive<FSharpOption<a>> arg)
            {
                this.arg = arg;
            }

            public override Cont<ISession, Tuple<c, a>> Invoke(Cont<ISession, c> source)
            {
                // Only builds the wrapping continuation; source is not run until the result is
                // invoked with a successor.
                return Cont<ISession, Tuple<c, a>>.NewCont(new PairSourceContinuation<a, c>(arg, source));
            }
        }

        internal class ComposedContinuation<a, b, c> : FSharpFunc<b, Cont<ISession, Tuple<c, a>>>
        {
            public FSharpFunc<b, Cont<ISession, c>> FirstStage;
            public FSharpFunc<Cont<ISession, c>, Cont<ISession, Tuple<c, a>>> SecondStage;

            internal ComposedContinuation(FSharpFunc<b, Cont<ISession, c>> firstStage, FSharpFunc<Cont<ISession, c>, Cont<ISession, Tuple<c, a>>> secondStage)
            {
                this.FirstStage = firstStage;
                this.SecondStage = secondStage;
            }

            public override Cont<ISession, Tuple<c, a>> Invoke(b x)
            {
                // FirstStage runs on the input first, and its continuation is then passed through
                // SecondStage, so cmd's execute function is called before the pairing is wired in.
                return SecondStage.Invoke(FirstStage.Invoke(x));
            }
        }

        internal sealed partial class MappingSuccessor<a, b> : ISuccessor<ISession, a>
        {
            public FSharpFunc<a, Cont<ISession, b>> Mapper;
            public ISuccessor<ISession, b> callback;

            void ISuccessor<ISession, a>.OnCancel()
            {
                callback.OnCancel();
            }

            void ISuccessor<ISession, a>.OnError(Exception error)
            {
                callback.OnError(error);
            }

            FSharpOption<ISession> ISuccessor<ISession, a>.OnContinue(a x)
            {
                // Mapper's continuation runs with the outer callback, so the final value, cancel
                // or error of the whole chain reaches the same successor.
                return Mapper.Invoke(x).Item.Invoke(callback);
            }
        }

        internal partial class BindContinuation<b, a> : FSharpFunc<ISuccessor<ISession, b>, FSharpOption<ISession>>
        {
            public FSharpFunc<a, Cont<ISession, b>> Mapper;
            public Cont<ISession, a> source;

            internal BindContinuation(FSharpFunc<a, Cont<ISession, b>> mapper, Cont<ISession, a> source)
            {
                this.Mapper = mapper;
                this.source = source;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, b> callback)
            {
                // Nothing runs until a successor is supplied; then source starts and Mapper is
                // applied only to a continued value.
                return source.Item.Invoke(new MappingSuccessor<a, b> { Mapper = Mapper, callback = callback });
            }
        }

        internal partial class ComposeFunctions<b, c, a> : FSharpFunc<c, Cont<ISession, b>>
        {
            public FSharpFunc<a, Cont<ISession, b>> FirstFunc;
            public FSharpFunc<c, Cont<ISession, a>> SecondFunc;

            internal ComposeFunctions(FSharpFunc<a, Cont<ISession, b>> firstFunc, FSharpFunc<c, Cont<ISession, a>> secondFunc)
            {
                this.FirstFunc = firstFunc;
                this.SecondFunc = secondFunc;
            }

            public override Cont<ISession, b> Invoke(c x)
            {
                // SecondFunc runs first on x and FirstFunc is bound to its result, so FirstFunc is
                // applied second.
                return BindCont(FirstFunc, SecondFunc.Invoke(x));
            }
        }

        internal sealed partial class ForwardSuccessor<a, b> : ISuccessor<ISession, a>
        {
            public FSharpFunc<a, Cont<ISession, b>> Mapper;
            public ISuccessor<ISession, b> callback;

            void ISuccessor<ISession, a>.OnCancel()
            {
                callback.OnCancel();
            }

            void ISuccessor<ISession, a>.OnError(Exception error)
            {
                callback.OnError(error);
            }

            FSharpOption<ISession> ISuccessor<ISession, a>.OnContinue(a x)
            {
                // As in MappingSuccessor, the next continuation runs with the original callback,
                // so its outcome goes straight to the caller.
                return Mapper.Invoke(x).Item.Invoke(callback);
            }
        }

        internal partial class ContinueWithSource<b, a> : FSharpFunc<ISuccessor<ISession, b>, FSharpOption<ISession>>
        {
            public Cont<ISession, a> cont;
            public FSharpFunc<a, Cont<ISession, b>> Mapper;

            internal ContinueWithSource(Cont<ISession, a> cont, FSharpFunc<a, Cont<ISession, b>> mapper)
            {
                this.cont = cont;
                this.Mapper = mapper;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, b> callback)
            {
                // cont runs first, and Mapper is only invoked if cont continues.
                return cont.Item.Invoke(new ForwardSuccessor<a, b> { Mapper = Mapper, callback = callback });
            }
        }

        internal class ApplyContinuation<b, a> : FSharpFunc<Unit, Cont<ISession, b>>
        {
            public Cont<ISession, a> cont;
            public Command<a, b> cmd;

            internal ApplyContinuation(Cont<ISession, a> cont, Command<a, b> cmd)
            {
                this.cont = cont;
                this.cmd = cmd;
            }

            public override Cont<ISession, b> Invoke(Unit unitVar)
            {
                // executeFunc is read each time this function is invoked, not when apply built the
                // command.
                FSharpFunc<a, Cont<ISession, b>> f = cmd.executeFunc;
                return Cont<ISession, b>.NewCont(new ContinueWithSource<b, a>(cont, f));
            }
        }
    }
}
