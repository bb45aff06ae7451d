/*
 * Wraps the studio model's event and document work as F# function objects that F# code can call or
 * bind. One object marks the model modified. Two others add or remove a handler on a History's
 * AgeChanged event, and a factory adapts a curried F# callback into a .NET EventHandler. Opening a
 * document reads the file, switches to the UI thread, then applies the data there. Saving writes
 * the file, switches to the UI thread, and then records the save path and clears the modified
 * flag.
 */
using System;
using System.IO;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using MoNo.Core;
using MoNo.Studio;

namespace ConverterHolders
{
  internal static class StudioEventBindings
  {
    internal class MarkModifiedHandler : FSharpFunc<EventArgs, Unit>
    {
      public StudioAppModelBase model;

      internal MarkModifiedHandler(StudioAppModelBase model)
      {
        this.model = model;
      }

      public override Unit Invoke(EventArgs args)
      {
        // The event arguments are ignored, so every invocation sets the flag, whatever event
        // fired.
        model.modified.Val = true;
        return null;
      }
    }

    internal class AgeChangedSubscriber : FSharpFunc<EventHandler, Unit>
    {
      public History eventTarget;

      internal AgeChangedSubscriber(History eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler eventDelegate)
      {
        // Removal with -= only succeeds for an equal delegate. Each EventHandlerFactory call
        // builds a new CallbackEventHandler, so the unsubscriber must get the same EventHandler
        // instance that was subscribed, not a second one made from the same callback.
        eventTarget.AgeChanged += eventDelegate;
        return null;
      }
    }

    internal class AgeChangedUnsubscriber : FSharpFunc<EventHandler, Unit>
    {
      public History eventTarget;

      internal AgeChangedUnsubscriber(History eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler eventDelegate)
      {
        eventTarget.AgeChanged -= eventDelegate;
        return null;
      }
    }

    internal sealed class CallbackEventHandler
    {
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public CallbackEventHandler(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, EventArgs e)
      {
        // Applies the curried callback to sender and then to e in a single call.
        FSharpFunc<object, EventArgs>.InvokeFast(callback, sender, e);
      }
    }

    internal class EventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
    {
      internal EventHandlerFactory()
      {
      }

      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
      {
        return new EventHandler(new CallbackEventHandler(callback).Invoke);
      }
    }

    internal class ApplyLoadedDataAsync : FSharpFunc<Unit, FSharpAsync<bool>>
    {
      public StudioAppModelBase model;
      public string path;
      public object data;

      internal ApplyLoadedDataAsync(StudioAppModelBase model, string path, object data)
      {
        this.model = model;
        this.path = path;
        this.data = data;
      }

      public override FSharpAsync<bool> Invoke(Unit unitVar)
      {
        // Null data from a failed read short-circuits, so SetSerializableData is never called. A
        // false result from it also leaves history, path and flag untouched.
        bool applied = data != null && model.SetSerializableData(data);
        if (applied)
        {
          // The undo history is only cleared once the new data has been accepted.
          History.ActiveHistory.Clear();
          model.savePath.Val = FSharpOption<string>.Some(path);
          model.modified.Val = false;
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(true);
        }
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(false);
      }
    }

    internal class OpenDocumentAsync : FSharpFunc<Unit, FSharpAsync<bool>>
    {
      public StudioAppModelBase model;
      public string path;

      internal OpenDocumentAsync(StudioAppModelBase model, string path)
      {
        this.model = model;
        this.path = path;
      }

      public override FSharpAsync<bool> Invoke(Unit unitVar)
      {
        object data;
        try
        {
          // The read runs on whatever thread runs this async, before the switch to the UI thread
          // below.
          data = model.ReadDocument(path);
        }
        catch (Exception e)
        {
          // The failure is printed to the console and data becomes null, so the apply step returns
          // false instead of rethrowing.
          var format = new PrintfFormat<FSharpFunc<Exception, Unit>, TextWriter, Unit, Unit, Exception>("file open error: %A");
          PrintfModule.PrintFormatLineToTextWriter(Console.Out, format).Invoke(e);
          data = null;
        }

        // The thread switch runs first, and the apply step then runs as its continuation on the UI
        // thread.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, bool>(
          model.runner.SwitchToUIThread(),
          new ApplyLoadedDataAsync(model, path, data));
      }
    }

    internal class MarkSavedStateAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public StudioAppModelBase model;
      public string path;

      internal MarkSavedStateAsync(StudioAppModelBase model, string path)
      {
        this.model = model;
        this.path = path;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        model.savePath.Val = FSharpOption<string>.Some(path);
        model.modified.Val = false;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    internal class SaveDocumentAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public StudioAppModelBase model;
      public string path;

      internal SaveDocumentAsync(StudioAppModelBase model, string path)
      {
        this.model = model;
        this.path = path;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // If writing throws, the exception leaves Invoke before Bind is reached, so savePath and
        // modified keep their old values.
        model.WriteDocument(path, model.GetSerializableData());
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(
          model.runner.SwitchToUIThread(),
          new MarkSavedStateAsync(model, path));
      }
    }
  }
}
