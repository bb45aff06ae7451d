using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using MoNo;
using MoNo.Wpf;

namespace App.Interop
{
    static class MessagingHelpers
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int StateFlags;
        static MessagingHelpers()
        {
            IEnumerable<IMessageHandler> exportedValues;
            try
            {
                ExportProvider pluginContainer = CoreUT.PluginContainer;
                exportedValues = pluginContainer.GetExportedValues<IMessageHandler>();
            }
            catch (Exception)
            {
                exportedValues = Microsoft.FSharp.Collections.SeqModule.Empty<IMessageHandler>();
            }
            MessageHandler.DefaultHandlersSource = exportedValues;
            Volatile.Write(ref MessageHandler.InitializationLevel, 1);
            MessageReceiver.messengerProperty = DependencyProperty.Register("Messenger", typeof(Messenger), typeof(MessageReceiver), new PropertyMetadata(new PropertyChangedCallback(new MessengerChangedHandler().Invoke)));
            Volatile.Write(ref MessageReceiver.InitializationLevel, 2);
            Messaging.ReceiverDependencyProperty = DependencyProperty.RegisterAttached("Receiver", typeof(MessageReceiver), typeof(Messaging));
            Volatile.Write(ref Messaging.InitFlag, 1);
        }
        internal static Cont<ISession, TResponse> RouteMessage<TResponse>(Messenger sourceMessenger, IMessage<TResponse> message, Microsoft.FSharp.Core.Unit unitVar)
        {
            MessageReceiver messageReceiver = (sourceMessenger.receiver.Target as MessageReceiver);
            if (messageReceiver == null)
                throw new System.Exception("MessageReceiver Not Found");
            else
            {
                MessageReceiver messageReceiver2 = messageReceiver;
                return messageReceiver2.ReceiveMessage<TResponse>(message);
            }
        }
        internal static System.Windows.Point GetDpiScale(Visual visual)
        {
            return FSharpOption<System.Windows.Point>.GetTag(OptionModule.Bind<System.Windows.PresentationSource, System.Windows.Point>(new PresentationDpiFunc(), OptionModule.OfObj<System.Windows.PresentationSource>(System.Windows.PresentationSource.FromVisual(visual)))) == 1 ? ((Microsoft.FSharp.Core.FSharpOption<System.Windows.Point>)OptionModule.Bind<System.Windows.PresentationSource, System.Windows.Point>(new PresentationDpiFunc(), OptionModule.OfObj<System.Windows.PresentationSource>(System.Windows.PresentationSource.FromVisual(visual)))).Value : new System.Windows.Point(1.0, 1.0);
        }
        internal static void PlaceDialog(System.Windows.Forms.Control view, DialogLocations location, Window dialog)
        {
            switch (location)
            {
                case DialogLocations.Center:
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    break;
                default:
                    MessagingHelpers.PositionDialog(view, location, dialog, (Microsoft.FSharp.Core.Unit)null);
                    break;
            }
        }
        internal static void PositionDialog(System.Windows.Forms.Control view, DialogLocations location, Window dialog, Microsoft.FSharp.Core.Unit unitVar)
        {
            dialog.WindowStartupLocation = WindowStartupLocation.Manual;
            System.Drawing.Point point1 = view.PointToScreen(new System.Drawing.Point(view.Width, view.Height));
            System.Drawing.Point point2 = view.PointToScreen(new System.Drawing.Point(0, 0));
            System.Windows.Point point3 = MessagingHelpers.GetDpiScale(System.Windows.Application.Current.MainWindow);
            if ((location & DialogLocations.Right) != 0)
            {
                dialog.Left = (double)point1.X / point3.X - dialog.Width;
            }
            else if ((location & DialogLocations.Left) != 0)
            {
                dialog.Left = (double)point2.X / point3.X;
            }
            else
            {
                double num = (view.Width / point3.X - dialog.Width) / 2.0;
                System.Drawing.Point point4 = point2;
                dialog.Left = num + (double)point4.X / point3.X;
            }
            if ((location & DialogLocations.Bottom) != 0)
            {
                dialog.Top = (double)point1.Y / point3.Y - dialog.Height;
            }
            else if ((location & DialogLocations.Top) != 0)
            {
                dialog.Top = (double)point2.Y / point3.Y;
            }
            else
            {
                double num = (view.Height / point3.Y - dialog.Height) / 2.0;
                System.Drawing.Point point4 = point2;
                dialog.Top = num + (double)point4.Y / point3.Y;
            }
        }
        internal static FSharpOption<ISession> CompleteDialog<TResult>(Window dialog, ISuccessor<ISession, TResult> callback, Nullable<bool> result)
        {
            if (result != true)
            {
                callback.OnCancel();
                return (FSharpOption<ISession>)null;
            }
            else
                return callback.OnContinue(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<TResult>(dialog.DataContext));
        }
        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class UnitCallbackAdapter : ISuccessor<ISession, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISuccessor<ISession, object> callback;

            FSharpOption<ISession> ISuccessor<ISession, Microsoft.FSharp.Core.Unit>.OnContinue(Microsoft.FSharp.Core.Unit a)
            {
                ISuccessor<ISession, object> successor = this.callback;
                Microsoft.FSharp.Core.Unit obj = a;
                return successor.OnContinue((object)obj);
            }

            void ISuccessor<ISession, Microsoft.FSharp.Core.Unit>.OnCancel()
            {
                this.callback.OnCancel();
            }

            void ISuccessor<ISession, Microsoft.FSharp.Core.Unit>.OnError(System.Exception a)
            {
                this.callback.OnError(a);
            }
        }

        [Serializable]
        internal class ObjectContinuationFunc : FSharpFunc<ISuccessor<ISession, object>, FSharpOption<ISession>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Cont<ISession, Microsoft.FSharp.Core.Unit> Continuation;

            internal ObjectContinuationFunc(Cont<ISession, Microsoft.FSharp.Core.Unit> x)
            {
                this.Continuation = x;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, object> callback)
            {
                return this.Continuation.Item.Invoke(new UnitCallbackAdapter { callback = callback });
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class TypedSuccessorAdapter<TResponse> : ISuccessor<ISession, TResponse>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISuccessor<ISession, object> callback;

            FSharpOption<ISession> ISuccessor<ISession, TResponse>.OnContinue(TResponse a)
            {
                ISuccessor<ISession, object> successor = this.callback;
                TResponse obj = a;
                return successor.OnContinue((object)obj);
            }

            void ISuccessor<ISession, TResponse>.OnCancel()
            {
                this.callback.OnCancel();
            }

            void ISuccessor<ISession, TResponse>.OnError(System.Exception a)
            {
                this.callback.OnError(a);
            }
        }

        [Serializable]
        internal class TypedContinuationFunc<TResponse> : FSharpFunc<ISuccessor<ISession, object>, FSharpOption<ISession>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Cont<ISession, TResponse> Continuation;

            internal TypedContinuationFunc(Cont<ISession, TResponse> x)
            {
                this.Continuation = x;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, object> callback)
            {
                return this.Continuation.Item.Invoke(new TypedSuccessorAdapter<TResponse> { callback = callback });
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class DelegateMessageHandler<TMessage, T> : MessageHandler<TMessage, T> where TMessage : IMessage<T>
        {
            public FSharpFunc<TMessage, Cont<ISession, T>> handler;

            public DelegateMessageHandler(FSharpFunc<TMessage, Cont<ISession, T>> handler)
            {
                this.handler = handler;
            }

            public override Cont<ISession, T> Handle(TMessage message)
            {
                return this.handler.Invoke(message);
            }
        }

        [Serializable]
        internal class UnitActionCallback<TMessage> : FSharpFunc<ISuccessor<ISession, Microsoft.FSharp.Core.Unit>, FSharpOption<ISession>> where TMessage : IMessage<Microsoft.FSharp.Core.Unit>
        {
            public Action<TMessage> handler;
            public TMessage message;

            internal UnitActionCallback(Action<TMessage> handler, TMessage message)
            {
                this.handler = handler;
                this.message = message;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, Microsoft.FSharp.Core.Unit> callback)
            {
                ISuccessor<ISession, Microsoft.FSharp.Core.Unit> successor = callback;
                this.handler.Invoke(this.message);
                return successor.OnContinue((Microsoft.FSharp.Core.Unit)null);
            }
        }

        [Serializable]
        internal class ActionToContinuationFunc<TMessage> : FSharpFunc<TMessage, Cont<ISession, Microsoft.FSharp.Core.Unit>> where TMessage : IMessage<Microsoft.FSharp.Core.Unit>
        {
            public Action<TMessage> handler;

            internal ActionToContinuationFunc(Action<TMessage> handler)
            {
                this.handler = handler;
            }

            public override Cont<ISession, Microsoft.FSharp.Core.Unit> Invoke(TMessage message)
            {
                return Cont<ISession, Microsoft.FSharp.Core.Unit>.NewCont(new UnitActionCallback<TMessage>(this.handler, message));
            }
        }

        [Serializable]
        internal class FuncInvokeCallback<TResponse, TMessage> : FSharpFunc<ISuccessor<ISession, TResponse>, FSharpOption<ISession>> where TMessage : IMessage<TResponse>
        {
            public System.Func<TMessage, TResponse> handler;
            public TMessage message;

            internal FuncInvokeCallback(System.Func<TMessage, TResponse> handler, TMessage message)
            {
                this.handler = handler;
                this.message = message;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, TResponse> callback)
            {
                return callback.OnContinue(this.handler.Invoke(this.message));
            }
        }

        [Serializable]
        internal class FuncToContinuationFunc<TMessage, TResponse> : FSharpFunc<TMessage, Cont<ISession, TResponse>> where TMessage : IMessage<TResponse>
        {
            public System.Func<TMessage, TResponse> handler;

            internal FuncToContinuationFunc(System.Func<TMessage, TResponse> handler)
            {
                this.handler = handler;
            }

            public override Cont<ISession, TResponse> Invoke(TMessage message)
            {
                return Cont<ISession, TResponse>.NewCont(new FuncInvokeCallback<TResponse, TMessage>(this.handler, message));
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MessengerCallbackAdapter<TResponse> : ISuccessor<ISession, Microsoft.FSharp.Core.Unit>
        {
            public Messenger sourceMessenger;
            public IMessage<TResponse> message;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISuccessor<ISession, TResponse> callback;

            /// <summary>
            /// The message is routed only when the continuation runs, so the receiver is looked up
            /// then.
            /// </summary>
            FSharpOption<ISession> ISuccessor<ISession, Microsoft.FSharp.Core.Unit>.OnContinue(Microsoft.FSharp.Core.Unit a)
            {
                return MessagingHelpers.RouteMessage<TResponse>(this.sourceMessenger, this.message, null).Item.Invoke(this.callback);
            }

            void ISuccessor<ISession, Microsoft.FSharp.Core.Unit>.OnCancel()
            {
                this.callback.OnCancel();
            }

            void ISuccessor<ISession, Microsoft.FSharp.Core.Unit>.OnError(System.Exception a)
            {
                this.callback.OnError(a);
            }
        }

        [Serializable]
        internal class MessengerSendFunc<TResponse> : FSharpFunc<ISuccessor<ISession, TResponse>, FSharpOption<ISession>>
        {
            public Messenger sourceMessenger;
            public IMessage<TResponse> message;

            internal MessengerSendFunc(Messenger sourceMessenger, IMessage<TResponse> message)
            {
                this.sourceMessenger = sourceMessenger;
                this.message = message;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, TResponse> callback)
            {
                ISuccessor<ISession, Microsoft.FSharp.Core.Unit> routing = new MessengerCallbackAdapter<TResponse> { sourceMessenger = this.sourceMessenger, message = this.message, callback = callback };
                return routing.OnContinue(null);
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class MessengerChangedHandler
        {
            internal void Invoke(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                object obj = e.OldValue;
                if (obj is Messenger)
                    ((Messenger)obj).receiver = new System.WeakReference((MessageReceiver)null);
                obj = e.NewValue;
                Messenger messenger = obj as Messenger;
                if (messenger != null)
                {
                    Messenger newMessenger = messenger;
                    MessageReceiver receiver = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<MessageReceiver>(d);
                    newMessenger.receiver = new System.WeakReference((object)receiver);
                }
            }
        }

        [Serializable]
        internal class MessageTypePredicate<TResponse> : FSharpFunc<IMessageHandler, bool>
        {
            public IMessage<TResponse> message;

            internal MessageTypePredicate(IMessage<TResponse> message)
            {
                this.message = message;
            }

            public override bool Invoke(IMessageHandler h)
            {
                return h.MessageType.IsAssignableFrom(this.message.GetType());
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class ObjectSuccessorAdapter<TResponse> : ISuccessor<ISession, object>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISuccessor<ISession, TResponse> callback;

            FSharpOption<ISession> ISuccessor<ISession, object>.OnContinue(object a)
            {
                return this.callback.OnContinue(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<TResponse>(a));
            }

            void ISuccessor<ISession, object>.OnCancel()
            {
                this.callback.OnCancel();
            }

            void ISuccessor<ISession, object>.OnError(System.Exception a)
            {
                this.callback.OnError(a);
            }
        }

        [Serializable]
        internal class ContinuationWrapperFunc<TResponse> : FSharpFunc<ISuccessor<ISession, TResponse>, FSharpOption<ISession>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Cont<ISession, object> Continuation;

            internal ContinuationWrapperFunc(Cont<ISession, object> x)
            {
                this.Continuation = x;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, TResponse> callback)
            {
                return this.Continuation.Item.Invoke(new ObjectSuccessorAdapter<TResponse> { callback = callback });
            }
        }

        [Serializable]
        internal class PresentationDpiFunc : FSharpFunc<System.Windows.PresentationSource, FSharpOption<System.Windows.Point>>
        {
            internal PresentationDpiFunc()
            {
            }

            public override FSharpOption<System.Windows.Point> Invoke(System.Windows.PresentationSource src)
            {
                return src.CompositionTarget != null ? FSharpOption<System.Windows.Point>.Some(new System.Windows.Point(src.CompositionTarget.TransformToDevice.M11, src.CompositionTarget.TransformToDevice.M22)) : (FSharpOption<System.Windows.Point>)null;
            }
        }

        [Serializable]
        internal class DialogPositionFunc<TResult> : FSharpFunc<System.Windows.Forms.Control, Microsoft.FSharp.Core.Unit>
        {
            public DialogMessage<TResult> message;
            public Window dialog;

            internal DialogPositionFunc(DialogMessage<TResult> message, Window dialog)
            {
                this.message = message;
                this.dialog = dialog;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Windows.Forms.Control parent)
            {
                MessagingHelpers.PlaceDialog(parent, this.message.param.LocationValue, this.dialog);
                return (Microsoft.FSharp.Core.Unit)null;
            }
        }

        [Serializable]
        internal class DialogClosedAddFunc : FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public Window dialog;

            internal DialogClosedAddFunc(Window dialog)
            {
                this.dialog = dialog;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(EventHandler eventDelegate)
            {
                this.dialog.Closed += eventDelegate;
                return (Microsoft.FSharp.Core.Unit)null;
            }
        }

        [Serializable]
        internal class DialogClosedRemoveFunc : FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public Window dialog;

            internal DialogClosedRemoveFunc(Window dialog)
            {
                this.dialog = dialog;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(EventHandler eventDelegate)
            {
                this.dialog.Closed -= eventDelegate;
                return (Microsoft.FSharp.Core.Unit)null;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class EventCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public EventCallbackInvoker(FSharpFunc<object, FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, System.EventArgs e)
            {
                FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        [Serializable]
        internal class EventHandlerFactoryFunc : FSharpFunc<FSharpFunc<object, FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, EventHandler>
        {
            internal EventHandlerFactoryFunc()
            {
            }

            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new EventHandler(new EventCallbackInvoker(callback).Invoke);
            }
        }

        [Serializable]
        internal class DialogSessionCloseFunc<TResult> : FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>
        {
            public Window dialog;
            public ISuccessor<ISession, TResult> callback;
            public FSharpRef<FSharpOption<ISession>> session;

            internal DialogSessionCloseFunc(Window dialog, ISuccessor<ISession, TResult> callback, FSharpRef<FSharpOption<ISession>> session)
            {
                this.dialog = dialog;
                this.callback = callback;
                this.session = session;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs eventArgs)
            {
                FSharpRef<FSharpOption<ISession>> fsharpRef = this.session;
                Window window = this.dialog;
                ISuccessor<ISession, TResult> successor = this.callback;
                object obj = this.dialog.DataContext;
                Nullable<bool> result;
                if (obj == null)
                    result = null;
                else
                    result = new Nullable<bool>((obj as IDialogModel) == null ? true : ((IDialogModel)obj).DialogResult);
                fsharpRef.contents = MessagingHelpers.CompleteDialog<TResult>(window, successor, result);
                return (Microsoft.FSharp.Core.Unit)null;
            }
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class DialogSession : ISession
        {
            public Window dialog;
            public FSharpRef<FSharpOption<ISession>> session;

            public DialogSession(Window dialog, FSharpRef<FSharpOption<ISession>> session)
            {
                this.dialog = dialog;
                this.session = session;
            }

            void ISession.Abort()
            {
                FSharpOption<ISession> fsharpOption = this.session.contents;
                if (fsharpOption != null)
                {
                    ((FSharpOption<ISession>)fsharpOption).Value.Abort();
                }
                else
                {
                    if (!this.dialog.IsVisible)
                        return;
                    this.dialog.DataContext = (object)null;
                    this.dialog.Close();
                }
            }
        }

        [Serializable]
        internal class DialogShowFunc<TResult> : FSharpFunc<ISuccessor<ISession, TResult>, FSharpOption<ISession>>
        {
            public DialogMessage<TResult> message;
            public Window dialog;

            internal DialogShowFunc(DialogMessage<TResult> message, Window dialog)
            {
                this.message = message;
                this.dialog = dialog;
            }

            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, TResult> callback)
            {
                if (this.message.param.IsModalFlag)
                    return MessagingHelpers.CompleteDialog<TResult>(this.dialog, callback, this.dialog.ShowDialog());
                FSharpRef<FSharpOption<ISession>> session = new FSharpRef<FSharpOption<ISession>>((FSharpOption<ISession>)null);
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<System.EventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, System.EventArgs>(new DialogClosedAddFunc(this.dialog), new DialogClosedRemoveFunc(this.dialog), new EventHandlerFactoryFunc()), new DialogSessionCloseFunc<TResult>(this.dialog, callback, session));
                this.dialog.Show();
                return FSharpOption<ISession>.Some((ISession)new DialogSession(this.dialog, session));
            }
        }
    }

}
