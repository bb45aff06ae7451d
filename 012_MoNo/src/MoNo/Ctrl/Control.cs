/*
 * Adapts event-driven operations into continuations, and supplies helpers for OpenGL text layout
 * and for looking up view-operation plugins. ofOperation wraps an operation in a Cont whose run
 * function starts the operation through the driver and passes its Succeeded result to the
 * successor. If the operation raises Exited before any next session was recorded, the successor
 * gets OnCancel instead. A ref cell made for each run is shared by the Succeeded handler, the
 * Exited handler and the returned ISession, so Abort reaches whichever step is live. The
 * TextMetrics functions compile character and string display lists, collect bounding ranges and
 * turn alignment settings into offsets. loadModules builds a string-keyed plugin table from
 * exported plugins, with one shared default for unknown keys.
 */
using System;
using MoNo;
using MoNo.Ctrl;
using MoNo.Graphics;
using Microsoft.FSharp.Core;

using immutable = Microsoft.FSharp.Collections.SeqModule;
using result = Microsoft.FSharp.Core.FSharpOption<MoNo.ISession>;


namespace MoNo.Ctrl
{
    using Microsoft.FSharp.Core.CompilerServices;
    using MoNo.Graphics;
    using System.Drawing;
    using Microsoft.FSharp.Collections;
    
    [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Cont
    {
        /// <summary>
        /// The add half of the Succeeded event wrapper: together with SucceededUnsubscriber and
        /// CallbackEventHandlerFactory it supplies the add, remove and delegate-making functions
        /// that RuntimeHelpers.CreateEvent needs to expose Succeeded as an F# event.
        /// </summary>
        [Serializable()]
        internal class SucceededSubscriber<TOperation>: Microsoft.FSharp.Core.FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit> where TOperation: IOperation
        {
            public TOperation operation;
            public override Microsoft.FSharp.Core.Unit Invoke(EventHandler eventDelegate)
            {
                TOperation operation2 = operation;
                operation2.Succeeded += eventDelegate;
                return null;
            }
            
            internal SucceededSubscriber(TOperation operation)
            {
                this.operation = operation;
            }
        }
        
        /// <summary>
        /// The remove half of the Succeeded event wrapper, detaching a delegate from the
        /// operation's Succeeded event.
        /// </summary>
        [Serializable()]
        internal class SucceededUnsubscriber<TOperation>: Microsoft.FSharp.Core.FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit> where TOperation: IOperation
        {
            public TOperation operation;
            public override Microsoft.FSharp.Core.Unit Invoke(EventHandler eventDelegate)
            {
                TOperation operation2 = operation;
                operation2.Succeeded -= eventDelegate;
                return null;
            }
            
            internal SucceededUnsubscriber(TOperation operation)
            {
                this.operation = operation;
            }
        }
        
        /// <summary>
        /// Holds a curried F# callback, taking the sender and then the event arguments, so that it
        /// can be bound as an ordinary EventHandler method.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Closure)][Serializable()]
        internal sealed class CallbackEventHandler
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>> callback;
            public CallbackEventHandler(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }
            
            internal void Invoke(object sender, EventArgs e)
            {
                // InvokeFast passes both arguments in one call instead of applying the curried
                // function twice.
                Microsoft.FSharp.Core.FSharpFunc<object, EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, e);
            }
        }
        
        /// <summary>
        /// Turns a curried F# callback into an EventHandler delegate; CreateEvent uses it to make
        /// the delegate it attaches to Succeeded.
        /// </summary>
        [Serializable()]
        internal class CallbackEventHandlerFactory: Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>>, EventHandler>
        {
            public override EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new EventHandler(new CallbackEventHandler(callback).Invoke);
            }
            
            internal CallbackEventHandlerFactory() { }
        }
        
        /// <summary>
        /// Handler for Succeeded: it reads the result from the finished operation, hands that
        /// result to the successor and records the session the successor starts.
        /// </summary>
        [Serializable()]
        internal class ResultContinuation<TOperation, TResult>: Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit> where TOperation: IOperation
        {
            public Microsoft.FSharp.Core.FSharpFunc<TOperation, TResult> getResult;
            public TOperation operation;
            public ISuccessor<ISession, TResult> callback;
            /// <summary>
            /// The cell shared with CancelHandler and OperationSession; it holds None until
            /// OnContinue returns a session.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpRef<result> session;
            public override Microsoft.FSharp.Core.Unit Invoke(EventArgs _arg1)
            {
                // getResult runs on the operation after it has succeeded; OnContinue returns the
                // next step's session, or None when the chain has no further step.
                result _result = callback.OnContinue(getResult.Invoke(operation));
                // Storing into the shared cell is what later makes CancelHandler skip OnCancel and
                // makes OperationSession.Abort forward to the next session. If OnContinue returned
                // None, the cell stays null and a later Exited still reports OnCancel.
                session.contents = _result;
                return null;
            }
            
            internal ResultContinuation(Microsoft.FSharp.Core.FSharpFunc<TOperation, TResult> getResult, TOperation operation, ISuccessor<ISession, TResult> callback, Microsoft.FSharp.Core.FSharpRef<result> session)
            {
                this.getResult = getResult;
                this.operation = operation;
                this.callback = callback;
                this.session = session;
            }
        }
        
        /// <summary>
        /// The add half of the Exited event wrapper, built the same way as the Succeeded pair.
        /// </summary>
        [Serializable()]
        internal class ExitedSubscriber<TOperation>: Microsoft.FSharp.Core.FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit> where TOperation: IOperation
        {
            public TOperation operation;
            public override Microsoft.FSharp.Core.Unit Invoke(EventHandler eventDelegate)
            {
                TOperation operation2 = operation;
                operation2.Exited += eventDelegate;
                return null;
            }
            
            internal ExitedSubscriber(TOperation operation)
            {
                this.operation = operation;
            }
        }
        
        /// <summary>
        /// The remove half of the Exited event wrapper, detaching a delegate from Exited.
        /// </summary>
        [Serializable()]
        internal class ExitedUnsubscriber<TOperation>: Microsoft.FSharp.Core.FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit> where TOperation: IOperation
        {
            public TOperation operation;
            public override Microsoft.FSharp.Core.Unit Invoke(EventHandler eventDelegate)
            {
                TOperation operation2 = operation;
                operation2.Exited -= eventDelegate;
                return null;
            }
            
            internal ExitedUnsubscriber(TOperation operation)
            {
                this.operation = operation;
            }
        }

        /// <summary>
        /// The same sender-and-args adapter as CallbackEventHandler, used for the Exited event.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Closure)][Serializable()]
        internal sealed class ExitCallbackEventHandler
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>> callback;
            public ExitCallbackEventHandler(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }
            
            internal void Invoke(object sender, EventArgs e)
            {
                Microsoft.FSharp.Core.FSharpFunc<object, EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, e);
            }
        }
        
        /// <summary>
        /// The delegate factory for the Exited event wrapper, mirroring
        /// CallbackEventHandlerFactory.
        /// </summary>
        [Serializable()]
        internal class ExitCallbackEventHandlerFactory: Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>>, EventHandler>
        {
            public override EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new EventHandler(new ExitCallbackEventHandler(callback).Invoke);
            }
            
            internal ExitCallbackEventHandlerFactory() { }
        }
        
        /// <summary>
        /// Handler for Exited: it tells the successor the step was cancelled unless a next session
        /// was already recorded in the shared cell.
        /// </summary>
        [Serializable()]
        internal class CancelHandler<TResult>: Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>
        {
            public ISuccessor<ISession, TResult> callback;
            public Microsoft.FSharp.Core.FSharpRef<result> session;
            public override Microsoft.FSharp.Core.Unit Invoke(EventArgs _arg2)
            {
                // F# represents None as null, so a null cell means Succeeded has not produced a
                // next session. For example, an exit after a success whose OnContinue returned
                // Some stays silent, while an exit with no prior success calls OnCancel.
                if (object.ReferenceEquals(session.contents, null))
                {
                    callback.OnCancel();
                    return null;
                }
                else
                {
                    return null;
                }
            }
            
            internal CancelHandler(ISuccessor<ISession, TResult> callback, Microsoft.FSharp.Core.FSharpRef<result> session)
            {
                this.callback = callback;
                this.session = session;
            }
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Closure)][Serializable()]
        internal sealed partial class OperationSession<TOperation>: ISession where TOperation: IOperation
        {
            /// <summary>
            /// The session handed back for one run of an operation; it reads the same cell that the
            /// Succeeded handler writes.
            /// </summary>
            public TOperation operation;
            public Microsoft.FSharp.Core.FSharpRef<result> session;
            public OperationSession(TOperation operation, Microsoft.FSharp.Core.FSharpRef<result> session)
            {
                this.operation = operation;
                this.session = session;
            }
            /// <summary>
            /// Abort targets whichever step is live. Once Succeeded has stored a next session,
            /// aborting goes to that session; before that, it aborts the operation itself.
            /// </summary>
            void MoNo.ISession.Abort()
            {
                result _result = session.contents;
                if (!object.ReferenceEquals(_result, null))
                {
                    _result.Value.Abort();
                }
                else
                {
                    TOperation operation2 = operation;
                    operation2.Abort();
                }
            }
        }
        
        /// <summary>
        /// The run function of the Cont built by ofOperation; each call with a successor starts the
        /// operation and wires its two events to that successor.
        /// </summary>
        [Serializable()]
        internal class OperationRunner<TResult, TOperation>: Microsoft.FSharp.Core.FSharpFunc<ISuccessor<ISession, TResult>, Microsoft.FSharp.Core.FSharpOption<ISession>> where TOperation: IOperation
        {
            public OperationDriver driver;
            public Microsoft.FSharp.Core.FSharpFunc<TOperation, TResult> getResult;
            public TOperation operation;
            public override Microsoft.FSharp.Core.FSharpOption<ISession> Invoke(ISuccessor<ISession, TResult> callback)
            {
                // A fresh cell for each run, starting as None; the Succeeded handler, the Exited
                // handler and the returned session all use this one cell.
                Microsoft.FSharp.Core.FSharpRef<result> session = new Microsoft.FSharp.Core.FSharpRef<result>((result)null);
                // The operation is started here, before the handlers below are attached; the cast
                // through object turns the generic TOperation into the IOperation that Run takes.
                driver.Run((MoNo.Ctrl.IOperation)((object)operation));
                // Wraps Succeeded as an F# event, so that an F# function can be attached with
                // AddToObservable.
                Microsoft.FSharp.Control.IEvent<EventHandler, EventArgs> @event = RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                    new SucceededSubscriber<TOperation>(operation),
                    new SucceededUnsubscriber<TOperation>(operation),
                    new CallbackEventHandlerFactory());
                Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit> finished = new ResultContinuation<TOperation, TResult>(getResult, operation, callback, session);
                // AddToObservable returns unit, so no subscription handle is kept for this
                // handler.
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<EventArgs>((System.IObservable<EventArgs>)@event, finished);
                @event = RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                    new ExitedSubscriber<TOperation>(operation),
                    new ExitedUnsubscriber<TOperation>(operation),
                    new ExitCallbackEventHandlerFactory());
                // The Exited handler shares the callback and the cell with the success path, so
                // whether OnContinue or OnCancel is reported is decided by that one cell.
                finished = new CancelHandler<TResult>(callback, session);
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<EventArgs>((System.IObservable<EventArgs>)@event, finished);
                ISession session2 = new OperationSession<TOperation>(operation, session);
                // Always returns Some, so the caller always receives a session it can abort.
                return result.Some(session2);
            }
            
            internal OperationRunner(OperationDriver driver, Microsoft.FSharp.Core.FSharpFunc<TOperation, TResult> getResult, TOperation operation)
            {
                this.driver = driver;
                this.getResult = getResult;
                this.operation = operation;
            }
        }
        
        [Serializable()]
        internal partial class MouseOperationConverter<TOperation>: Microsoft.FSharp.Core.FSharpFunc<TOperation, MoNo.Graphics.ViewMouseEventArgs> where TOperation: MouseOperation
        {
            
            internal MouseOperationConverter() { }
            /// <summary>
            /// Gives the finished mouse operation's ViewMouseEventArgs as its result;
            /// ofMouseOperation uses this as its getResult function.
            /// </summary>
            public override MoNo.Graphics.ViewMouseEventArgs Invoke(TOperation operation)
            {
                return operation.EventArgs;
            }
        }
        /// <summary>
        /// Builds a Cont whose run function is an OperationRunner. Nothing runs until the Cont is
        /// applied to a successor, and each application calls driver.Run on this same operation
        /// again.
        /// </summary>
        public static MoNo.Cont<ISession, TResult> ofOperation<TOperation, TResult>(OperationDriver driver, Microsoft.FSharp.Core.FSharpFunc<TOperation, TResult> getResult, TOperation operation)where TOperation: MoNo.Ctrl.IOperation
        {
            Microsoft.FSharp.Core.FSharpFunc<ISuccessor<ISession, TResult>, result> run = ((Microsoft.FSharp.Core.FSharpFunc<ISuccessor<ISession, TResult>, result>)new OperationRunner<TResult, TOperation>(driver, getResult, operation));
            return MoNo.Cont<ISession, TResult>.NewCont(run);
        }
        
        /// <summary>
        /// A specialisation of ofOperation for mouse operations, whose result is the operation's
        /// EventArgs.
        /// </summary>
        public static MoNo.Cont<ISession, ViewMouseEventArgs> ofMouseOperation<TOperation>(OperationDriver driver, TOperation operation)where TOperation: MoNo.Ctrl.MouseOperation
        {
            return Cont.ofOperation<TOperation, ViewMouseEventArgs>(driver, new MouseOperationConverter<TOperation>(), operation);
        }
    }
}

namespace App.Interop
{
    using System.Runtime.CompilerServices;
    
    using System.Drawing;
    
    
    /// <summary>
    /// Function objects and helpers for text rendering; most of the small classes are passed to F#
    /// sequence functions or kept as callbacks.
    /// </summary>
    internal static class TextMetrics
    {
        /// <summary>
        /// Disposes one child, for iterating over a sequence of IPrepare values.
        /// </summary>
        [Serializable()]
        internal class ChildDisposer: Microsoft.FSharp.Core.FSharpFunc<MoNo.Graphics.IPrepare,Microsoft.FSharp.Core.Unit>
        {
            public override Microsoft.FSharp.Core.Unit Invoke(MoNo.Graphics.IPrepare child)
            {
                child.Dispose();
                return null;
            }
            
            internal ChildDisposer() { }
        }
        
        /// <summary>
        /// Captures a context and a display list id, so that the deletion can run later as an
        /// Action.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Closure)][Serializable()]
        internal sealed class DisplayListDeleter
        {
            public System.Collections.Generic.KeyValuePair<MoNo.OpenGL.MGL.IContext,uint> pair;
            public DisplayListDeleter(System.Collections.Generic.KeyValuePair<MoNo.OpenGL.MGL.IContext, uint> pair)
            {
                this.pair = pair;
            }
            
            internal void Invoke()
            {
                // Deletes exactly one list: the one named by the pair's value.
                MoNo.OpenGL.GL.glDeleteLists(pair.Value, 1);
            }
        }
        
        /// <summary>
        /// Schedules deletion of a display list through the context that owns it instead of calling
        /// GL at once.
        /// </summary>
        [Serializable()]
        internal class DisplayListDisposer : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.KeyValuePair<MoNo.OpenGL.MGL.IContext,uint>,Microsoft.FSharp.Core.Unit>
        {
            public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Generic.KeyValuePair<MoNo.OpenGL.MGL.IContext, uint> pair)
            {
                // Zero is never a valid OpenGL display list name, so a pair holding 0 is skipped
                // without posting anything.
                if (pair.Value != (uint)0)
                {
                    var _pair = pair;
                    // PostDisposer receives an Action that deletes the list when the context runs
                    // it; the copy in _pair is what that Action captures.
                    pair.Key.PostDisposer(new Action(new DisplayListDeleter(_pair).Invoke));
                    return null;
                }
                else
                {
                    return null;
                }
            }
            
            internal DisplayListDisposer() { }
        }
        
        /// <summary>
        /// Calls Prepare on one child, for iterating over a sequence of IPrepare values.
        /// </summary>
        [Serializable()]
        internal class ChildPreparer : Microsoft.FSharp.Core.FSharpFunc<MoNo.Graphics.IPrepare,Microsoft.FSharp.Core.Unit>
        {
            public override Microsoft.FSharp.Core.Unit Invoke(MoNo.Graphics.IPrepare child)
            {
                child.Prepare();
                return null;
            }
            
            internal ChildPreparer() { }
        }
        
        /// <summary>
        /// Passes a newly allocated display list id to the character's newList and returns its bool
        /// unchanged.
        /// </summary>
        [Serializable()]
        internal class CharListBuilder: Microsoft.FSharp.Core.FSharpFunc<uint, bool>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MoNo.Graphics.CharRenderObject @this;
            internal CharListBuilder(MoNo.Graphics.CharRenderObject @this)
            {
                this.@this = @this;
            }
            public override bool Invoke(uint id)
            {
                return @this.newList(id);
            }
        }
        
        /// <summary>
        /// Creates a CharRenderObject for one character, using the captured font and bitmap flag,
        /// and stores it in the shared dictionary.
        /// </summary>
        [Serializable()]
        internal class CharRenderObjectAdder: Microsoft.FSharp.Core.FSharpFunc<char, Microsoft.FSharp.Core.Unit>
        {
            public System.Drawing.Font font;
            public bool use_bitmap;
            public System.Collections.Generic.Dictionary<char, CharRenderObject> _dic;
            public override Microsoft.FSharp.Core.Unit Invoke(char c)
            {
                bool _use_bitmap = use_bitmap;
                // Dictionary.Add throws ArgumentException when c is already a key. Callers must
                // therefore pass only characters not yet present, for example after
                // MissingCharFilter, and a character repeated within the same input also throws.
                _dic.Add(c, new CharRenderObject(c, font, _use_bitmap));
                return null;
            }
            
            internal CharRenderObjectAdder(System.Drawing.Font font, bool use_bitmap, System.Collections.Generic.Dictionary<char, CharRenderObject> _dic)
            {
                this.font = font;
                this.use_bitmap = use_bitmap;
                this._dic = _dic;
            }
        }
        
        /// <summary>
        /// Keeps only the characters that have no entry in the shared dictionary yet, so each
        /// character gets at most one render object from the adder.
        /// </summary>
        [Serializable()]
        internal class MissingCharFilter: Microsoft.FSharp.Core.FSharpFunc<char, bool>
        {
            public System.Collections.Generic.Dictionary<char, CharRenderObject> _dic;
            public override bool Invoke(char c)
            {
                return !_dic.ContainsKey(c);
            }
            
            internal MissingCharFilter(System.Collections.Generic.Dictionary<char, CharRenderObject> _dic)
            {
                this._dic = _dic;
            }
        }
        
        /// <summary>
        /// Returns the font's descent in the units of font.Size: the family's cell descent, scaled
        /// from design units by Size divided by the em height. For example, Size 12, em height 2048
        /// and cell descent 434 give 12 * 434 / 2048 ≈ 2.54.
        /// </summary>
        internal static double GetDescentRatio(System.Drawing.Font font)
        {
            double emHeight = font.FontFamily.GetEmHeight(font.Style);
            double cellDescent = font.FontFamily.GetCellDescent(font.Style);
            return font.Size * cellDescent / emHeight;
        }
        
        /// <summary>
        /// Looks up a character's render object; the indexer throws KeyNotFoundException for a
        /// character that was never added.
        /// </summary>
        [Serializable()]
        internal class CharRenderObjectLookup: Microsoft.FSharp.Core.FSharpFunc<char, CharRenderObject>
        {
            public System.Collections.Generic.Dictionary<char,CharRenderObject> _dic;
            public override CharRenderObject Invoke(char c)
            {
                return _dic[c];
            }
            
            internal CharRenderObjectLookup(System.Collections.Generic.Dictionary<char, CharRenderObject> _dic)
            {
                this._dic = _dic;
            }
        }
        
        /// <summary>
        /// Draws one character and then moves the current matrix by that character's advance, so
        /// consecutive calls place characters one after another.
        /// </summary>
        [Serializable()]
        internal class CharRenderer : Microsoft.FSharp.Core.FSharpFunc<MoNo.Graphics.CharRenderObject,Microsoft.FSharp.Core.Unit>
        {
            public override Microsoft.FSharp.Core.Unit Invoke(MoNo.Graphics.CharRenderObject ren)
            {
                ren.Render();
                MoNo.Vector2d nextPosition = ren.NextPosition;
                // This translation stays on the matrix after the call returns;
                // StringDisplayListBuilder wraps its whole loop in a push and a pop so the
                // advances do not build up outside the list.
                MoNo.OpenGL.GL.glTranslated(nextPosition.X, nextPosition.Y, 0.0);
                return null;
            }
            
            internal CharRenderer() { }
        }
        
        /// <summary>
        /// Compiles all the characters of a string into one display list with the given id.
        /// </summary>
        [Serializable()]
        internal class StringDisplayListBuilder : Microsoft.FSharp.Core.FSharpFunc<uint, bool>
        {
            public MoNo.Graphics.CharRenderObject[] cr;
            public override bool Invoke(uint id)
            {
                // GL_COMPILE
                MoNo.OpenGL.GL.glNewList(id, 4864u);
                
                // An empty string still gets an opened and closed, empty list, and returns false;
                // any other length returns true.
                if (cr.Length == 0)
                {
                    MoNo.OpenGL.GL.glEndList();
                    return false;
                }
                else
                {
                    var _cr = cr;
                    // The push here and the pop after the loop keep the accumulated character
                    // advances out of the final matrix, so calling the list leaves the matrix as
                    // it found it.
                    MoNo.OpenGL.GL.glPushMatrix();
                    immutable.Iterate<MoNo.Graphics.CharRenderObject>(new CharRenderer(), _cr);
                    MoNo.OpenGL.GL.glPopMatrix();
                    MoNo.OpenGL.GL.glEndList();
                    return true;
                }
            }
            
            internal StringDisplayListBuilder(MoNo.Graphics.CharRenderObject[] cr)
            {
                this.cr = cr;
            }
        }
        
        /// <summary>
        /// Upcasts a CharRenderObject to IPrepare as the same reference, for mapping a character
        /// sequence onto children.
        /// </summary>
        [Serializable()]
        internal class CharToPrepare : Microsoft.FSharp.Core.FSharpFunc<MoNo.Graphics.CharRenderObject,MoNo.Graphics.IPrepare>
        {
            public override MoNo.Graphics.IPrepare Invoke(MoNo.Graphics.CharRenderObject c)
            {
                return c;
            }
            
            internal CharToPrepare() { }
        }
        
        /// <summary>
        /// Disposes one character render object through IDisposable.
        /// </summary>
        [Serializable()]
        internal class CharDisposer : Microsoft.FSharp.Core.FSharpFunc<MoNo.Graphics.CharRenderObject,Microsoft.FSharp.Core.Unit>
        {
            public override Microsoft.FSharp.Core.Unit Invoke(MoNo.Graphics.CharRenderObject ren)
            {
                ((System.IDisposable)ren).Dispose();
                return null;
            }
            
            internal CharDisposer() { }
        }
        
        /// <summary>
        /// Grows the X, Y and Z ranges while walking a string's characters, using pos as the pen
        /// position that is carried from one call to the next.
        /// </summary>
        [Serializable()]
        internal class CharRangeUpdater : Microsoft.FSharp.Core.FSharpFunc<MoNo.Graphics.CharRenderObject, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Supplies the font whose Size and descent set each character's vertical extent.
            /// </summary>
            public MoNo.Graphics.StringRenderObject @this;
            public Microsoft.FSharp.Core.FSharpRef<MoNo.Point2d> pos;
            public Microsoft.FSharp.Core.FSharpRef<MoNo.Range> rangeX;
            public Microsoft.FSharp.Core.FSharpRef<MoNo.Range> rangeY;
            public Microsoft.FSharp.Core.FSharpRef<MoNo.Range> rangeZ;
            internal CharRangeUpdater(MoNo.Graphics.StringRenderObject @this, Microsoft.FSharp.Core.FSharpRef<MoNo.Point2d> pos, Microsoft.FSharp.Core.FSharpRef<MoNo.Range> rangeX, Microsoft.FSharp.Core.FSharpRef<MoNo.Range> rangeY, Microsoft.FSharp.Core.FSharpRef<MoNo.Range> rangeZ)
            {
                this.@this = @this;
                this.pos = pos;
                this.rangeX = rangeX;
                this.rangeY = rangeY;
                this.rangeZ = rangeZ;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(MoNo.Graphics.CharRenderObject ch)
            {
                var _rangeX = rangeX;
                var _rangeY = rangeY;
                var _rangeZ = rangeZ;
                var _pos = pos;
                // Each character spans from pos.Y - descent up to pos.Y - descent + Size. For
                // example, pos.Y 0, Size 12 and descent 2.5 add -2.5 and 9.5 to rangeY.
                double size = this.@this._font.Size;
                double num = TextMetrics.GetDescentRatio(this.@this._font);
                _rangeY.contents = new MoNo.Range(new double[]
                {
                (double)rangeY.contents.Lower,
                (double)rangeY.contents.Upper,
                pos.contents.Y - num + size,
                pos.contents.Y - num
                });
                // Besides its old bounds, Z only ever takes in 1.0.
                _rangeZ.contents = new MoNo.Range(new double[]
                {
                (double)_rangeZ.contents.Lower,
                (double)_rangeZ.contents.Upper,
                1.0
                });
                // The pen moves before rangeX is updated, so X takes in the end of this character;
                // for example, pos.X 0 and an advance of (7, 0) add 7. The starting X of the first
                // character is not added by this method.
                _pos.contents += ch.NextPosition;
                _rangeX.contents = new MoNo.Range(new double[]
                {
                (double)_rangeX.contents.Lower,
                (double)_rangeX.contents.Upper,
                pos.contents.X
                });
                return null;
            }
        }
        
        /// <summary>
        /// Maps a box to the negation of its lower Y, which turns a depth below the baseline into a
        /// positive number.
        /// </summary>
        [Serializable()]
        internal class NegatedLowerY: Microsoft.FSharp.Core.FSharpFunc<MoNo.Box3d, double>
        {
            public override double Invoke(MoNo.Box3d b)
            {
                return -b.Lower.Y;
            }
            
            internal NegatedLowerY() { }
        }
        /// <summary>
        /// Keeps only the boxes that are not null.
        /// </summary>
        [Serializable()]
        internal class NonNullBoxFilter : Microsoft.FSharp.Core.FSharpFunc<MoNo.Box3d,bool>
        {
            public override bool Invoke(MoNo.Box3d b)
            {
                return !b.IsNull;
            }
            
            internal NonNullBoxFilter() { }
        }
        /// <summary>
        /// Creates a StringRenderObject for one line, using the text's font and the captured bitmap
        /// flag.
        /// </summary>
        [Serializable()]
        internal class StringRenderFactory : Microsoft.FSharp.Core.FSharpFunc<string, StringRenderObject>
        {
            public MoNo.Text target;
            public bool use_bitmap;
            public override StringRenderObject Invoke(string str)
            {
                bool _use_bitmap = use_bitmap;
                return new StringRenderObject(str, target.Font, _use_bitmap);
            }
            
            internal StringRenderFactory(MoNo.Text target, bool use_bitmap)
            {
                this.target = target;
                this.use_bitmap = use_bitmap;
            }
        }
        
        /// <summary>
        /// Selects the bounding box of a string render object.
        /// </summary>
        [Serializable()]
        internal class StringBoundingBoxSelector : Microsoft.FSharp.Core.FSharpFunc<StringRenderObject,MoNo.Box3d>
        {
            public override MoNo.Box3d Invoke(StringRenderObject ren)
            {
                return ren.BoundingBox;
            }
            
            internal StringBoundingBoxSelector() { }
        }
        
        /// <summary>
        /// Draws line i of the text and then steps down to the next line.
        /// </summary>
        [Serializable()]
        internal class StringRenderDrawer : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit>
        {
            public MoNo.Text target;
            public StringRenderObject[] render;
            public double[] hor;
            public override Microsoft.FSharp.Core.Unit Invoke(int i)
            {
                // The line is shifted by its own alignment offset and then shifted back after
                // rendering, so the only lasting move is one font size down. For example, hor[i]
                // of -20 and Size 10 translate by (-20, 0) and then by (20, -10).
                MoNo.OpenGL.GL.glTranslated(hor[i], 0.0, 0.0);
                StringRenderObject stringRenderObject = render[i];
                stringRenderObject._displayList.Render();
                MoNo.OpenGL.GL.glTranslated(-hor[i], (double)(-(double)target.Font.Size), 0.0);
                return null;
            }
            
            internal StringRenderDrawer(MoNo.Text target, StringRenderObject[] render, double[] hor)
            {
                this.target = target;
                this.render = render;
                this.hor = hor;
            }
        }
        
        /// <summary>
        /// Closure for the text's draw callback, holding the laid-out lines, their horizontal
        /// offsets and the starting Y.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Closure)][Serializable()]
        internal sealed class TextLayoutState
        {
            public MoNo.Text target;
            public StringRenderObject[] render;
            public double firstY;
            /// <summary>
            /// Horizontal shifts for each line, indexed in the same way as render.
            /// </summary>
            public double[] hor;
            public TextLayoutState(MoNo.Text target, StringRenderObject[] render, double firstY, double[] hor)
            {
                this.target = target;
                this.render = render;
                this.firstY = firstY;
                this.hor = hor;
            }

            /// <summary>
            /// Draws the lines in the text's own frame, the first at firstY and each next one a
            /// font size below.
            /// </summary>
            internal void Invoke(MoNo.Graphics.ISceneContext sc)
            {
                // The coordinate-system multiply and the translations below are applied inside the
                // scope from Push, and the using block disposes that scope even if drawing throws.
                using (MoNo.Graphics.IScope scope = sc.Push())
                {
                    scope.MultMatrix(target.CodSys3d);
                    MoNo.OpenGL.GL.glTranslated(0.0, firstY, 0.0);
                    Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit> draw = new StringRenderDrawer(target, render, hor);
                    // render and hor are read in parallel by index, so hor needs at least
                    // render.Length entries.
                    for (int i = 0; i < render.Length; i++)
                    {
                        draw.Invoke(i);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Returns the depth below the baseline of the first non-null box, or 0 when there are no
        /// boxes or all of them are null. For example, boxes that are null, then Lower.Y -2.5, then
        /// Lower.Y -3 give 2.5.
        /// </summary>
        internal static double GetFirstNegatedLowerY(System.Collections.Generic.IEnumerable<MoNo.Box3d> boxes)
        {
            double[] negatedLowerYs = immutable.ToArray<double>(immutable.Map<MoNo.Box3d,double>(new NegatedLowerY(),
                                                                    immutable.Filter<MoNo.Box3d>(new NonNullBoxFilter(),
                                                                                  boxes)));
            if (negatedLowerYs.Length == 0)
                return 0;
            else
                return negatedLowerYs[0];
        }
        
        /// <summary>
        /// Computes the Y for the first line's baseline, given that each later line sits one font
        /// size lower; num2 counts the gaps between lines.
        /// </summary>
        internal static double GetVerticalOffset(MoNo.Text target, StringRenderObject[] render, double descent)
        {
            double num = (double)target.Font.Size;
            // With an empty render array num2 is -1, so VBaseline gives -Size.
            int num2 = render.Length - 1;
            switch (target.Vertical)
            {
                // Example for every case with Size 10, three lines and descent 2: VTop gives -8,
                // VCenter gives 7, VBaseline gives 20 so that the last baseline lands on 0, and
                // VBottom gives 22.
                case MoNo.Text.VerticalAlignment.VTop:
                    return -num + descent;
                case MoNo.Text.VerticalAlignment.VCenter:
                    return ((double)num * (double)num2 - (double)target.Font.Size) / 2.0 + descent;
                case MoNo.Text.VerticalAlignment.VBaseline:
                    return (double)num * (double)num2;
                case MoNo.Text.VerticalAlignment.VBottom:
                    return (double)num * (double)num2 + descent;
                // Any value not listed above falls back to the VCenter formula.
                default:
                    return ((double)num * (double)num2 - (double)target.Font.Size) / 2.0 + descent;
            }
        }
        
        /// <summary>
        /// Shifts a line of the given width so that its left edge, centre or right edge lands on
        /// the origin; width 40 gives 0, -20 or -40. Any value not listed is treated as left.
        /// </summary>
        internal static double GetHorizontalOffset(MoNo.Text target, double width)
        {
            switch (target.Horizontal)
            {
                case MoNo.Text.HorizontalAlignment.HLeft:
                    return 0.0;
                case MoNo.Text.HorizontalAlignment.HCenter:
                    return -width / 2.0;
                case MoNo.Text.HorizontalAlignment.HRight:
                    return -width;
                default:
                    return 0.0;
            }
        }
        
        /// <summary>
        /// A null box gives no shift, and its X.Width is not read.
        /// </summary>
        internal static double GetBoxHorizontalOffset(MoNo.Text target, MoNo.Box3d b)
        {
            if (b.IsNull) { return 0; }
            else
            {
                return GetHorizontalOffset(target, b.X.Width);
            }
        }
    }
}

namespace MoNo.Graphics
{
    [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Module)]
    public static partial class ViewOperationPlugin
    {
        /// <summary>
        /// The default plugin placed in every Container that loadModules builds, taken from
        /// DefaultPluginHolder's single instance.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Value)]
        static internal DefaultViewOperationPlugin defaultOperation
        {
            get
            {
                return App.Interop.DefaultPluginHolder.DefaultPlugin;
            }
        }
        
        [Serializable()][Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class Container: System.Collections.Generic.Dictionary<string, IViewOperationPlugin>
        {
            /// <summary>
            /// Returned by Get for any key that has no registered plugin.
            /// </summary>
            internal IViewOperationPlugin defaultValue;

            public Container(IViewOperationPlugin defaultValue)
            {
                this.defaultValue = defaultValue;
            }
            
            public IViewOperationPlugin DefaultValue{get{return this.defaultValue;}}
            /// <summary>
            /// A missing key returns the default value instead of throwing, though a null key still
            /// throws ArgumentNullException from ContainsKey.
            /// </summary>
            public IViewOperationPlugin Get(string key)
            {
                if (this.ContainsKey(key))
                {
                    return this[key];
                }
                else
                {
                    return this.defaultValue;
                }
            }
        }
        
        /// <summary>
        /// Registers one exported plugin under its own Key; the first plugin for a key is kept and
        /// later ones with the same key are ignored.
        /// </summary>
        [Serializable()]
        internal class ExportRegistrar : Microsoft.FSharp.Core.FSharpFunc<System.Lazy<IViewOperationPlugin>, Microsoft.FSharp.Core.Unit>
        {
            public ViewOperationPlugin.Container dic;
            public override Microsoft.FSharp.Core.Unit Invoke(System.Lazy<IViewOperationPlugin> op)
            {
                var _dic = dic;
                // Reading Value forces the Lazy to create the plugin, so every export is
                // instantiated here, even one whose key is already taken.
                if (_dic.ContainsKey(op.Value.Key))
                {
                    return null;
                }
                else
                {
                    var _op = op;
                    _dic.Add(_op.Value.Key, _op.Value);
                    return null;
                }
            }
            
            internal ExportRegistrar(ViewOperationPlugin.Container dic)
            {
                this.dic = dic;
            }
        }
        
        /// <summary>
        /// Builds a new Container on each call, filled from all IViewOperationPlugin exports of the
        /// core plugin container, with the shared default plugin as the fallback.
        /// </summary>
        public static ViewOperationPlugin.Container loadModules()
        {
            ViewOperationPlugin.Container _dic = new ViewOperationPlugin.Container(defaultOperation);
            // The plugin container is used as a MEF ExportProvider; GetExports returns lazy
            // wrappers, so a plugin is created only when ExportRegistrar reads its Value.
            System.Collections.Generic.IEnumerable<System.Lazy<IViewOperationPlugin>> exports = ((System.ComponentModel.Composition.Hosting.ExportProvider)MoNo.CoreUT.PluginContainer).GetExports<IViewOperationPlugin>();
            immutable.Iterate<System.Lazy<IViewOperationPlugin>>(new ExportRegistrar(_dic), exports);
            return _dic;
        }
    }
}
namespace App.Interop
{
    /// <summary>
    /// Holds the single DefaultViewOperationPlugin instance that defaultOperation returns.
    /// </summary>
    internal static class DefaultPluginHolder
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly MoNo.Graphics.DefaultViewOperationPlugin DefaultPlugin;
        
        /// <summary>
        /// The static constructor runs once, before the first access to DefaultPlugin, so all
        /// callers share one instance.
        /// </summary>
        static DefaultPluginHolder()
        {
            DefaultPlugin = new MoNo.Graphics.DefaultViewOperationPlugin();
        }
    }
}
