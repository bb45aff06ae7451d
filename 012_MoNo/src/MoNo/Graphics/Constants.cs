/*
 * Defines a value type for one glyph's five metric values, and a small WPF message-dispatch layer.
 * GlyphMetrics gives those fields field-by-field equality, ordering and hashing. A MessageReceiver
 * keeps its own handler list. To receive a message, it searches that list and then the shared
 * default handlers for one accepted by MessageTypePredicate, runs it, and wraps the continuation
 * it returns. A Messenger reaches its receiver only through a weak reference. The typed
 * MessageHandler base classes and factory helpers adapt typed handlers to the untyped
 * IMessageHandler interface. Several static members fail unless an InitializationLevel counter has
 * first reached a set value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MoNo;
using App.Interop;
namespace MoNo.Graphics
{
    /// <summary>
    /// The public properties only read the internal fields, and code in this assembly writes those
    /// fields directly. In gr.cs, a value is filled through the ref argument of wglUseFontOutlines.
    /// </summary>
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct GlyphMetrics : IEquatable<GlyphMetrics>, IStructuralEquatable, IComparable<GlyphMetrics>, IComparable, IStructuralComparable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public float BlackBoxX
        {
            get
            {
                return this.BlackBoxXValue;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public float BlackBoxY
        {
            get
            {
                return this.BlackBoxYValue;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public PointF GlyphOrigin
        {
            get
            {
                return this.GlyphOriginValue;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public float CellIncX
        {
            get
            {
                return this.CellIncXValue;
            }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public float CellIncY
        {
            get
            {
                return this.CellIncYValue;
            }
        }

        internal float BlackBoxXValue;

        internal float BlackBoxYValue;

        internal PointF GlyphOriginValue;

        internal float CellIncXValue;

        internal float CellIncYValue;

        /// <summary>
        /// Orders two floats by &lt;, &gt; and ==. Only when none of these holds, which means at
        /// least one value is NaN, is the pair handed to the generic comparer. Example: 1.5 against
        /// 2.0 gives -1.
        /// </summary>
        private static int CompareValues(float value, float other, IComparer comp)
        {
            if (value < other)
            {
                return -1;
            }
            if (value > other)
            {
                return 1;
            }
            if (value == other)
            {
                return 0;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, value, other);
        }

        /// <summary>
        /// Unlike plain ==, this counts two NaNs as equal, since NaN is the only value not equal to
        /// itself. That keeps Equals(GlyphMetrics) reflexive for NaN fields. Example: NaN with NaN
        /// gives true, and NaN with 0.5 gives false.
        /// </summary>
        private static bool ValuesEqual(float value, float other)
        {
            bool bothNaN = value != value && other != other;
            return bothNaN || value == other;
        }

        /// <summary>
        /// Orders by the fields in declaration order: BlackBoxX, BlackBoxY, GlyphOrigin, CellIncX,
        /// CellIncY. The first non-zero result decides. Example: with equal black boxes and
        /// origins, CellIncX 3 against 4 gives -1 and CellIncY is never looked at.
        /// </summary>
        private int CompareWith(GlyphMetrics other, IComparer comp)
        {
            int result = CompareValues(this.BlackBoxXValue, other.BlackBoxXValue, comp);
            if (result != 0)
            {
                return result;
            }
            result = CompareValues(this.BlackBoxYValue, other.BlackBoxYValue, comp);
            if (result != 0)
            {
                return result;
            }
            result = this.GlyphOriginValue.CompareTo((object)other.GlyphOriginValue, comp);
            if (result != 0)
            {
                return result;
            }
            result = CompareValues(this.CellIncXValue, other.CellIncXValue, comp);
            if (result != 0)
            {
                return result;
            }
            return CompareValues(this.CellIncYValue, other.CellIncYValue, comp);
        }

        public int CompareTo(GlyphMetrics obj)
        {
            return this.CompareWith(obj, LanguagePrimitives.GenericComparer);
        }

        /// <summary>
        /// Casts without a type check, so a null or a non-GlyphMetrics argument throws instead of
        /// returning a sign.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((GlyphMetrics)obj);
        }

        /// <summary>
        /// Same unchecked cast, but the caller's comparer is used for the float and origin fields.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var other = (GlyphMetrics)obj;
            return this.CompareWith(other, comp);
        }

        /// <summary>
        /// Folds the fields in reverse declaration order, CellIncY first and BlackBoxX last. Each
        /// step adds a fixed constant, the field's hash under comp, and the running hash shifted
        /// left 6 plus shifted right 2. Overflow wraps under C#'s default unchecked arithmetic.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            var hash = 0;
            hash = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.CellIncYValue) + ((hash << 6) + (hash >> 2));
            hash = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.CellIncXValue) + ((hash << 6) + (hash >> 2));
            hash = -1640531527 + this.GlyphOriginValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2));
            hash = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.BlackBoxYValue) + ((hash << 6) + (hash >> 2));
            return -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.BlackBoxXValue) + ((hash << 6) + (hash >> 2));
        }

        public override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for null or any other type. The float fields are compared with plain ==,
        /// and only the origin goes through comp.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is GlyphMetrics))
            {
                return false;
            }
            var other = (GlyphMetrics)obj;
            return this.BlackBoxXValue == other.BlackBoxXValue
                && this.BlackBoxYValue == other.BlackBoxYValue
                && this.GlyphOriginValue.Equals((object)other.GlyphOriginValue, comp)
                && this.CellIncXValue == other.CellIncXValue
                && this.CellIncYValue == other.CellIncYValue;
        }

        /// <summary>
        /// The float fields use ValuesEqual, so NaN matches NaN here. The origin uses its own
        /// Equals.
        /// </summary>
        public bool Equals(GlyphMetrics obj)
        {
            return ValuesEqual(this.BlackBoxXValue, obj.BlackBoxXValue)
                && ValuesEqual(this.BlackBoxYValue, obj.BlackBoxYValue)
                && this.GlyphOriginValue.Equals(obj.GlyphOriginValue)
                && ValuesEqual(this.CellIncXValue, obj.CellIncXValue)
                && ValuesEqual(this.CellIncYValue, obj.CellIncYValue);
        }

        /// <summary>
        /// The type test comes first, so null or another type gives false instead of throwing.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is GlyphMetrics && this.Equals((GlyphMetrics)obj);
        }
    }
}
namespace MoNo.Wpf
{
    /// <summary>
    /// Base class for handlers whose messages produce no value (Unit). Subclasses implement the
    /// typed Handle, and the explicit interface members adapt it for dispatch by object.
    /// </summary>
    [Serializable]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class MessageHandler<TMessage> : IMessageHandler where TMessage : IMessage<Unit>
    {
        Type IMessageHandler.MessageType
        {
            get
            {
                return typeof(TMessage);
            }
        }
        /// <summary>
        /// Unboxes the object to TMessage, which throws if the message is some other type. It then
        /// runs the typed Handle and wraps the resulting Unit continuation in
        /// ObjectContinuationFunc, giving callers a continuation over object.
        /// </summary>
        Cont<ISession, object> IMessageHandler.Handle(object message)
        {
            var cont = this.Handle(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<TMessage>(message));
            return Cont<ISession, object>.NewCont(new MessagingHelpers.ObjectContinuationFunc(cont));
        }

        public abstract Cont<ISession, Unit> Handle(TMessage message);
    }
}
namespace MoNo.Wpf
{
    /// <summary>
    /// Same adaptation for messages that carry a TResponse result. Here the continuation is wrapped
    /// by TypedContinuationFunc&lt;TResponse&gt;.
    /// </summary>
    [Serializable]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class MessageHandler<TMessage, TResponse> : IMessageHandler where TMessage : IMessage<TResponse>
    {
        Type IMessageHandler.MessageType
        {
            get
            {
                return typeof(TMessage);
            }
        }
        Cont<ISession, object> IMessageHandler.Handle(object message)
        {
            var cont = this.Handle(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<TMessage>(message));
            return Cont<ISession, object>.NewCont(new MessagingHelpers.TypedContinuationFunc<TResponse>(cont));
        }

        public abstract Cont<ISession, TResponse> Handle(TMessage message);
    }
    /// <summary>
    /// Factory helpers that turn F# functions, Actions and Funcs into IMessageHandler instances,
    /// plus the shared default handler sequence that every receiver searches last.
    /// </summary>
    [Serializable]
    [AbstractClass]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public static class MessageHandler
    {
        /// <summary>
        /// Backing store for DefaultHandlers. It may only be read once InitializationLevel has
        /// reached 1.
        /// </summary>
        internal static IEnumerable<IMessageHandler> DefaultHandlersSource;
        internal static int InitializationLevel;

        public static IEnumerable<IMessageHandler> DefaultHandlers
        {
            get
            {
                // Volatile.Read sees the level as another thread last published it. Reading before
                // static setup has raised the level to 1 fails through FailStaticInit.
                if (Volatile.Read(ref MessageHandler.InitializationLevel) < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                }
                return MessageHandler.DefaultHandlersSource;
            }
        }

        /// <summary>
        /// The constraint d : IMessage&lt;T&gt; ties the message's response type to the
        /// continuation's result type.
        /// </summary>
        public static IMessageHandler New<d, T>(FSharpFunc<d, Cont<ISession, T>> handler) where d : IMessage<T>
        {
            return new MessagingHelpers.DelegateMessageHandler<d, T>(handler);
        }

        /// <summary>
        /// An Action produces no value, so it is adapted to a Unit continuation before going
        /// through New.
        /// </summary>
        public static IMessageHandler ByAction<c>(Action<c> handler) where c : IMessage<Unit>
        {
            return MessageHandler.New<c, Unit>(new MessagingHelpers.ActionToContinuationFunc<c>(handler));
        }

        /// <summary>
        /// The Func's return value b becomes the continuation result, which matches the
        /// IMessage&lt;b&gt; constraint on the message.
        /// </summary>
        public static IMessageHandler ByFunc<a, b>(Func<a, b> handler) where a : IMessage<b>
        {
            return MessageHandler.New<a, b>(new MessagingHelpers.FuncToContinuationFunc<a, b>(handler));
        }

        /// <summary>
        /// Runs on first use of the class and resets the shared MessagingHelpers.StateFlags to
        /// zero. MessageReceiver's static constructor does the same.
        /// </summary>
        static MessageHandler()
        {
            MessagingHelpers.StateFlags = 0;
            int stateFlags = MessagingHelpers.StateFlags;
        }
    }
}
namespace MoNo.Wpf
{
    /// <summary>
    /// The sending side. It holds its receiver only through a WeakReference, so a Messenger never
    /// keeps a receiver alive.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class Messenger
    {
        internal WeakReference receiver;

        public Messenger()
        {
            // Starts with no target, so Receiver returns null until the internal field is pointed
            // at a receiver.
            this.receiver = new WeakReference(null);
        }

        public MessageReceiver Receiver
        {
            get
            {
                // The target can be collected at any moment. Reading it once into a local means
                // the object that is tested is the same one that is returned.
                object target = this.receiver.Target;
                var messageReceiver = target as MessageReceiver;
                MessageReceiver result;
                if (messageReceiver != null)
                {
                    result = messageReceiver;
                }
                else
                {
                    result = null;
                }
                return result;
            }
        }

        public Cont<ISession, TResponse> Send<TResponse>(IMessage<TResponse> message)
        {
            // No dispatch happens in this call. It packages this messenger and the message into a
            // continuation, and MessengerSendFunc does the work when that continuation is run.
            return Cont<ISession, TResponse>.NewCont(new MessagingHelpers.MessengerSendFunc<TResponse>(this, message));
        }
    }
    /// <summary>
    /// Derives from Freezable, which requires CreateInstanceCore. Handlers are kept in an immutable
    /// F# list that is replaced, not changed, on each registration.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class MessageReceiver : Freezable
    {
        internal FSharpList<IMessageHandler> handlers;
        /// <summary>
        /// Backs the Messenger property. Its accessors refuse to run until InitializationLevel is
        /// at least 2.
        /// </summary>
        internal static DependencyProperty messengerProperty;
        internal static int InitializationLevel;

        public MessageReceiver()
        {
            this.handlers = FSharpList<IMessageHandler>.Empty;
        }

        /// <summary>
        /// A new instance has an empty handler list, so an instance made here does not start with
        /// this receiver's handlers.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new MessageReceiver();
        }

        public Messenger Messenger
        {
            get
            {
                if (Volatile.Read(ref MessageReceiver.InitializationLevel) < 2)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                }
                // GetValue returns object, and UnboxGeneric casts it back to Messenger.
                return LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Messenger>(this.GetValue(MessageReceiver.messengerProperty));
            }
            set
            {
                if (Volatile.Read(ref MessageReceiver.InitializationLevel) < 2)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                }
                this.SetValue(MessageReceiver.messengerProperty, value);
            }
        }

        public Cont<ISession, TResponse> ReceiveMessage<TResponse>(IMessage<TResponse> message)
        {
            // DefaultHandlers is read when this sequence is built, so its static-init check
            // applies even when a local handler would match. Local handlers, newest first, come
            // before every default.
            var seq = SeqModule.Append<IMessageHandler>(this.handlers, MessageHandler.DefaultHandlers);
            // Seq.find throws KeyNotFoundException when no handler satisfies MessageTypePredicate.
            // Example: if two handlers are registered for the same message, the one registered
            // later is found first.
            var handler = SeqModule.Find<IMessageHandler>(new MessagingHelpers.MessageTypePredicate<TResponse>(message), seq);
            var cont = handler.Handle(message);
            // The handler's continuation is over object. ContinuationWrapperFunc turns it into the
            // TResponse-typed result the caller expects.
            return Cont<ISession, TResponse>.NewCont(new MessagingHelpers.ContinuationWrapperFunc<TResponse>(cont));
        }

        public void RegisterHandler(IMessageHandler handler)
        {
            // Prepending puts this handler ahead of older registrations and all default handlers
            // in ReceiveMessage's search.
            this.handlers = FSharpList<IMessageHandler>.Cons(handler, this.handlers);
        }

        public void RegisterHandler<d, e>(FSharpFunc<d, Cont<ISession, e>> handler) where d : IMessage<e>
        {
            this.RegisterHandler(MessageHandler.New<d, e>(handler));
        }

        /// <summary>
        /// The Action is adapted to a Unit continuation through ByAction.
        /// </summary>
        public void RegisterHandler<c>(Action<c> handler) where c : IMessage<Unit>
        {
            this.RegisterHandler(MessageHandler.ByAction<c>(handler));
        }

        /// <summary>
        /// The Func's result becomes the response, through ByFunc.
        /// </summary>
        public void RegisterHandler<a, b>(Func<a, b> handler) where a : IMessage<b>
        {
            this.RegisterHandler(MessageHandler.ByFunc<a, b>(handler));
        }

        /// <summary>
        /// Same StateFlags reset as MessageHandler's static constructor.
        /// </summary>
        static MessageReceiver()
        {
            MessagingHelpers.StateFlags = 0;
            int stateFlags = MessagingHelpers.StateFlags;
        }
    }
}
