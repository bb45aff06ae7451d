/*
 * Builds the F# closures behind a quick app's entry workflows: importing a file, exporting the
 * document, deleting entries and adding a new entry. Import and export each chain the same steps
 * with the cont builder's Bind. They send a file dialog message through the context's messenger
 * and take the chosen path's extension. They then pick the first importer or exporter whose file
 * filters carry that extension and run it under the context's progress runner. When no handler
 * matches, the continuation takes its cancel path. All workflows read or change the document's
 * entry list, reached through the context's selfRef.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MoNo;
using MoNo.Wpf;
using Cont = MoNo.Cont;
using MoNo.Studio;
namespace ConverterHolders
{
  internal static partial class QuickAppWorkflow
  {
    /// <summary>
    /// Returns a joiner with the delimiter fixed now and the list supplied later, e.g.
    /// JoinWithDelimiter(";") applied to ["*.obj"; "*.stl"] gives "*.obj;*.stl".
    /// </summary>
    internal static FSharpFunc<FSharpList<string>, string> JoinWithDelimiter(string delimiter)
    {
      return new DelimitedJoiner(delimiter);
    }

    /// <summary>
    /// Picks the collection to remove e from by walking its parent chain. If the parent is not an
    /// Entry, or is an Entry sitting directly under a SceneGraph, e is removed from the document's
    /// entry list. If the parent is an Entry nested deeper, e is removed from that parent's own
    /// Entries. Every Remove result is discarded.
    /// </summary>
    internal static void RemoveEntryFromParent(QuickAppContext @this, Entry e)
    {
      Node node = e.Parent;
      {
        // The as cast also yields null for a null parent, so an entry without a parent falls into
        // the else branch and goes to the document's entry list.
        Entry entry = node as Entry;
        if (entry != null)
        {
          Node node2 = entry.Parent;
          {
            SceneGraph sceneGraph = node2 as SceneGraph;
            if (sceneGraph != null)
            {
              // The context is reached through selfRef.contents, with CheckThis guarding that self
              // reference before Document is read; Val unwraps the Reactive holder to the current
              // QuickAppDocument.
              bool rtn = ((Reactive<QuickAppDocument>)LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(@this.selfRef.contents).Document).Val.entryList.Remove(e);
            }
            else
            {
              bool rtn = entry.Entries.Remove(e);
            }
          }
        }
        else
        {
          bool rtn = ((Reactive<QuickAppDocument>)LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(@this.selfRef.contents).Document).Val.entryList.Remove(e);
        }
      }
    }

    /// <summary>
    /// Wraps Snapshot.toEntry as an F# function value, so list and option functions can map
    /// snapshot entries back into live entries.
    /// </summary>
    [Serializable]
    internal class SnapshotToEntryConverter : FSharpFunc<Snapshot.Entry, Entry>
    {
      internal SnapshotToEntryConverter()
      {
      }

      public override Entry Invoke(Snapshot.Entry src) => Snapshot.toEntry(src);
    }

    /// <summary>
    /// Closure that creates a new QuickAppDocument on every Invoke; it holds no instance between
    /// calls.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class QuickAppDocumentFactory
    {
      public QuickAppDocumentFactory()
      {
      }

      internal QuickAppDocument Invoke()
      {
        return new QuickAppDocument();
      }
    }

    [Serializable]
    internal partial class SnapshotEntriesAsync : FSharpFunc<Unit, FSharpAsync<object>>
    {
      /// <summary>
      /// Model whose current document is snapshotted when Invoke runs.
      /// </summary>
      public QuickAppModel @this;

      /// <summary>
      /// Reads Document.Val only when this step is invoked, not when the closure is built. It then
      /// returns Snapshot.ofEntries of that entry list, boxed as object, through the default async
      /// builder.
      /// </summary>
      public override FSharpAsync<object> Invoke(Unit unitVar)
      {
        FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        QuickAppDocument document = ((Reactive<QuickAppDocument>)@this.Document).Val;
        return builder.Return<object>(Snapshot.ofEntries(document.entryList));
      }
    }

    [Serializable]
    internal class SwitchToUIThreadAsync : FSharpFunc<Unit, FSharpAsync<object>>
    {
      public QuickAppModel @this;

      internal SwitchToUIThreadAsync(QuickAppModel @this)
      {
        this.@this = @this;
      }

      /// <summary>
      /// Binds the UI-thread switch first and the snapshot step second, so the document's entries
      /// are read only after the switch has completed.
      /// </summary>
      public override FSharpAsync<object> Invoke(Unit unitVar)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, object>(AsyncRunner.Default.SwitchToUIThread(), new SnapshotEntriesAsync(@this));
      }
    }

    [Serializable]
    internal class SnapshotToEntryMapper : FSharpFunc<Snapshot.Entry, Entry>
    {
      internal SnapshotToEntryMapper()
      {
      }

      public override Entry Invoke(Snapshot.Entry src) => Snapshot.toEntry(src);
    }

    /// <summary>
    /// Unwraps each lazily created importer; reading Value runs the Lazy's factory on first access.
    /// </summary>
    [Serializable]
    internal class LazyImporterUnwrapper : FSharpFunc<Lazy<IFileImporter>, IFileImporter>
    {
      internal LazyImporterUnwrapper()
      {
      }

      public override IFileImporter Invoke(Lazy<IFileImporter> item) => item.Value;
    }

    /// <summary>
    /// Fold step used by DelimitedJoiner. With acc "*.obj", delimiter ";" and item "*.stl", it
    /// returns "*.obj;*.stl".
    /// </summary>
    [Serializable]
    internal class DelimitedConcat : OptimizedClosures.FSharpFunc<string, string, string>
    {
      public string delimiter;

      internal DelimitedConcat(string delimiter)
      {
        this.delimiter = delimiter;
      }

      public override string Invoke(string acc, string item)
      {
        return acc + delimiter + item;
      }
    }

    [Serializable]
    internal class DelimitedJoiner : FSharpFunc<FSharpList<string>, string>
    {
      public string delimiter;

      internal DelimitedJoiner(string delimiter)
      {
        this.delimiter = delimiter;
      }

      /// <summary>
      /// Seeds the fold with the head and folds over the tail, so no leading delimiter appears. A
      /// one-item list ["*.obj"] has an empty tail and comes back as "*.obj". An empty list has a
      /// null TailOrNull and returns "".
      /// </summary>
      public override string Invoke(FSharpList<string> strings)
      {
        if (strings.TailOrNull != null)
        {
          return ListModule.Fold<string, string>(new DelimitedConcat(delimiter), strings.HeadOrDefault, strings.TailOrNull);
        }
        else
        {
          return "";
        }
      }
    }

    /// <summary>
    /// Continuation handed to the printf machinery; returning the text unchanged makes the format
    /// call yield a plain string.
    /// </summary>
    [Serializable]
    internal class IdentityString : FSharpFunc<string, string>
    {
      internal IdentityString()
      {
      }

      public override string Invoke(string x)
      {
        return x;
      }
    }

    /// <summary>
    /// Last layer of the curried format wrapper; applying the third argument produces the finished
    /// string.
    /// </summary>
    [Serializable]
    internal class StringFuncApply1 : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      internal StringFuncApply1(FSharpFunc<string, string> inner)
      {
        this.Inner = inner;
      }

      public override string Invoke(string arg30)
      {
        string rtn = Inner.Invoke(arg30);
        return rtn;
      }
    }

    /// <summary>
    /// Middle layer: applies the second argument and wraps the remaining one-argument function.
    /// </summary>
    [Serializable]
    internal class StringFuncApply2 : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Inner;

      internal StringFuncApply2(FSharpFunc<string, FSharpFunc<string, string>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<string, string> Invoke(string arg20)
      {
        FSharpFunc<string, string> rtn = Inner.Invoke(arg20);
        return new StringFuncApply1(rtn);
      }
    }

    /// <summary>
    /// Outer layer over the curried three-argument format function. Each layer applies one argument
    /// and wraps the partial result in the next smaller wrapper until StringFuncApply1 returns the
    /// string.
    /// </summary>
    [Serializable]
    internal class StringFuncApply3 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;

      internal StringFuncApply3(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg10)
      {
        FSharpFunc<string, FSharpFunc<string, string>> rtn = Inner.Invoke(arg10);
        return new StringFuncApply2(rtn);
      }
    }

    [Serializable]
    internal class CaptionedFilterFormatter : FSharpFunc<Tuple<string, FSharpList<string>>, string>
    {
      internal CaptionedFilterFormatter()
      {
      }

      /// <summary>
      /// Builds one entry in the pipe-separated form used by file dialog Filter strings. Caption
      /// "Mesh" with filters ["*.obj"; "*.stl"] gives "Mesh (*.obj;*.stl)|*.obj;*.stl". The joined
      /// patterns appear twice: once in the visible label and once as the match pattern.
      /// </summary>
      public override string Invoke(Tuple<string, FSharpList<string>> tupledArg)
      {
        string caption = tupledArg.Item1;
        FSharpList<string> filters = tupledArg.Item2;
        string filterText = QuickAppWorkflow.JoinWithDelimiter(";").Invoke(filters);
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> rtn = PrintfModule.PrintFormatToStringThen<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>(new IdentityString(), new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>("%s (%s)|%s"));
        // InvokeFast feeds the three arguments through the wrapper chain in order: caption fills
        // the first %s, and filterText fills the second and third.
        return FSharpFunc<string, string>.InvokeFast<string, string>(new StringFuncApply3(rtn), caption, filterText, filterText);
      }
    }

    [Serializable]
    internal class ImporterFileFiltersSelector : FSharpFunc<IFileImporter, FSharpList<string>>
    {
      internal ImporterFileFiltersSelector()
      {
      }

      public override FSharpList<string> Invoke(IFileImporter item)
      {
        return item.FileFilters;
      }
    }

    /// <summary>
    /// Pairs an importer's caption with its filter list, the tuple shape CaptionedFilterFormatter
    /// takes.
    /// </summary>
    [Serializable]
    internal class ImporterCaptionAndFilters : FSharpFunc<IFileImporter, Tuple<string, FSharpList<string>>>
    {
      internal ImporterCaptionAndFilters()
      {
      }

      public override Tuple<string, FSharpList<string>> Invoke(IFileImporter item)
      {
        return new Tuple<string, FSharpList<string>>(item.Caption, item.FileFilters);
      }
    }

    [Serializable]
    internal class ExtensionMatcher : FSharpFunc<string, bool>
    {
      public string ext;

      internal ExtensionMatcher(string ext)
      {
        this.ext = ext;
      }

      /// <summary>
      /// Compares the stored path extension with one filter's extension, ignoring case under the
      /// current culture. For example, ext ".STL" matches filter "*.stl" because
      /// Path.GetExtension("*.stl") is ".stl".
      /// </summary>
      public override bool Invoke(string filter)
      {
        bool rtn = string.Equals(ext, Path.GetExtension(filter), StringComparison.CurrentCultureIgnoreCase);
        return rtn;
      }
    }

    [Serializable]
    internal class ImporterHasExtension : FSharpFunc<IFileImporter, bool>
    {
      public FSharpFunc<string, bool> equals;

      internal ImporterHasExtension(FSharpFunc<string, bool> equals)
      {
        this.equals = equals;
      }

      /// <summary>
      /// True as soon as any of the importer's filters matches, so an importer listing several
      /// patterns is chosen by whichever one fits.
      /// </summary>
      public override bool Invoke(IFileImporter i)
      {
        bool rtn = ListModule.Exists<string>(equals, i.FileFilters);
        return rtn;
      }
    }

    [Serializable]
    internal class ImporterContinuation : FSharpFunc<ISuccessor<ISession, IFileImporter>, FSharpOption<ISession>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<IFileImporter> Importer;

      internal ImporterContinuation(FSharpOption<IFileImporter> importer)
      {
        this.Importer = importer;
      }

      /// <summary>
      /// Bridges the importer lookup into the continuation. F# represents None as null, so a
      /// missing importer calls OnCancel and returns None. A found importer is passed to
      /// OnContinue, and its session option is returned.
      /// </summary>
      public override FSharpOption<ISession> Invoke(ISuccessor<ISession, IFileImporter> callback)
      {
        if (Importer != null)
        {
          FSharpOption<IFileImporter> importer = Importer;
          FSharpOption<ISession> rtn = callback.OnContinue(importer.Value);
          return rtn;
        }
        else
        {
          callback.OnCancel();
          return null;
        }
      }
    }

    [Serializable]
    internal partial class AddEntryToDocument : FSharpFunc<Snapshot.Entry, Unit>
    {
      /// <summary>
      /// Context captured by the closure; Invoke reaches the live context through its selfRef.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QuickAppContext @this;

      /// <summary>
      /// Converts the imported snapshot entry and appends it to the app document's entry list. It
      /// then calls CoreUT.Build and the context's fit animation, in that order. Returning null is
      /// the F# unit value.
      /// </summary>
      public override Unit Invoke(Snapshot.Entry entry)
      {
        ((Reactive<QuickAppDocument>)LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(this.@this.selfRef.contents).App.Document).Val.entryList.Add(Snapshot.toEntry(entry));
        CoreUT.Build();
        LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(this.@this.selfRef.contents).RunFitAnimation();
        return null;
      }
    }

    [Serializable]
    internal partial class ImportResultHandler : FSharpFunc<FSharpOption<Snapshot.Entry>, Cont<ISession, Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QuickAppContext @this;

      /// <summary>
      /// Option.iter runs AddEntryToDocument only for Some. A None result leaves the document
      /// unchanged, and either way the step completes with Zero.
      /// </summary>
      public override Cont<ISession, Unit> Invoke(FSharpOption<Snapshot.Entry> result)
      {
        OptionModule.Iterate<Snapshot.Entry>(new AddEntryToDocument(@this), result);
        return Computations.cont.Zero();
      }
    }

    [Serializable]
    internal partial class ImporterTryImport : FSharpFunc<IFileImporter, Cont<ISession, Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QuickAppContext @this;

      /// <summary>
      /// Path chosen in the open dialog, passed on to TryImport.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string path;

      /// <summary>
      /// Wraps importer.TryImport(path) in Cont.ofProgress using the context's progress runner,
      /// treating the context as an IContRunner. It then binds the optional entry to
      /// ImportResultHandler.
      /// </summary>
      public override Cont<ISession, Unit> Invoke(IFileImporter importer)
      {
        Cont.Builder cont = Computations.cont;
        IContRunner contRunner = LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(this.@this.selfRef.contents);
        Cont<ISession, FSharpOption<Snapshot.Entry>> c = Cont.ofProgress<FSharpOption<Snapshot.Entry>>(contRunner.ProgressRunner, importer.TryImport(path));
        FSharpFunc<FSharpOption<Snapshot.Entry>, Cont<ISession, Unit>> rtn = new ImportResultHandler(@this);
        return cont.Bind<FSharpOption<Snapshot.Entry>, Unit>(c, rtn);
      }
    }

    [Serializable]
    internal partial class ExtensionImportDispatcher : FSharpFunc<string, Cont<ISession, Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QuickAppContext @this;

      /// <summary>
      /// Candidate importers, searched in list order; when several match, the first one wins.
      /// </summary>
      public FSharpList<IFileImporter> importers;

      /// <summary>
      /// Chooses the importer by the chosen path's extension: "part.STL" gives ".STL", which
      /// matches an importer listing "*.stl". The lookup result feeds ImporterContinuation, so a
      /// path with no matching importer takes the OnCancel path rather than reaching
      /// ImporterTryImport through OnContinue.
      /// </summary>
      public override Cont<ISession, Unit> Invoke(string path)
      {
        Cont.Builder cont = Computations.cont;
        string ext = Path.GetExtension(path);
        FSharpFunc<IFileImporter, bool> rtn = new ImporterHasExtension(new ExtensionMatcher(ext));
        FSharpOption<IFileImporter> importer = ListModule.TryFind<IFileImporter>(rtn, importers);
        return cont.Bind<IFileImporter, Unit>(Cont<ISession, IFileImporter>.NewCont(new ImporterContinuation(importer)), new ImporterTryImport(this.@this, path));
      }
    }

    [Serializable]
    internal class OpenFileDialogRequest : FSharpFunc<Unit, Cont<ISession, Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QuickAppContext @this;

      public FSharpList<IFileImporter> importers;

      /// <summary>
      /// Dialog filter text set on the open-file message.
      /// </summary>
      public string filter;

      /// <summary>
      /// Sends an OpenFileMessage through the context's messenger and binds the returned path to
      /// ExtensionImportDispatcher. The context must also be a MessengerContext, or the cast throws
      /// InvalidCastException.
      /// </summary>
      public override Cont<ISession, Unit> Invoke(Unit unitVar)
      {
        Cont.Builder cont = Computations.cont;
        Messenger messenger = ((MessengerContext)LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(this.@this.selfRef.contents)).Messenger;
        OpenFileMessage openFileMessage = new OpenFileMessage();
        openFileMessage.Filter = filter;
        Cont<ISession, string> c = messenger.Send<string>(openFileMessage);
        FSharpFunc<string, Cont<ISession, Unit>> f = new ExtensionImportDispatcher(@this, importers);
        return cont.Bind<string, Unit>(c, f);
      }
    }

    /// <summary>
    /// Unwraps each lazily created exporter; reading Value runs its factory on first access.
    /// </summary>
    [Serializable]
    internal class LazyExporterUnwrapper : FSharpFunc<Lazy<IFileExporter>, IFileExporter>
    {
      internal LazyExporterUnwrapper()
      {
      }

      public override IFileExporter Invoke(Lazy<IFileExporter> item) => item.Value;
    }

    [Serializable]
    internal class IdentityStringFunc : FSharpFunc<string, string>
    {
      internal IdentityStringFunc()
      {
      }

      public override string Invoke(string x)
      {
        return x;
      }
    }

    [Serializable]
    internal class StringFuncApply4 : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      internal StringFuncApply4(FSharpFunc<string, string> inner)
      {
        this.Inner = inner;
      }

      public override string Invoke(string arg30)
      {
        string rtn = Inner.Invoke(arg30);
        return rtn;
      }
    }

    [Serializable]
    internal class StringFuncApply5 : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Inner;

      internal StringFuncApply5(FSharpFunc<string, FSharpFunc<string, string>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<string, string> Invoke(string arg20)
      {
        FSharpFunc<string, string> rtn = Inner.Invoke(arg20);
        return new StringFuncApply4(rtn);
      }
    }

    [Serializable]
    internal class StringFuncApply6 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;

      internal StringFuncApply6(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg10)
      {
        FSharpFunc<string, FSharpFunc<string, string>> rtn = Inner.Invoke(arg10);
        return new StringFuncApply5(rtn);
      }
    }

    [Serializable]
    internal class ExporterDescriptionFormatter : FSharpFunc<IFileExporter, string>
    {
      internal ExporterDescriptionFormatter()
      {
      }

      public override string Invoke(IFileExporter item)
      {
        // Produces the same dialog filter text as CaptionedFilterFormatter, but joins the patterns
        // with string.Join over an array. For example, caption "CSV" with ["*.csv"] gives "CSV
        // (*.csv)|*.csv".
        FSharpList<string> list = item.FileFilters;
        IEnumerable<string> filters = list;
        string str = string.Join(";", SeqModule.ToArray<string>(filters));
        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> rtn = PrintfModule.PrintFormatToStringThen<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>(new IdentityStringFunc(), new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>("%s (%s)|%s"));
        return FSharpFunc<string, string>.InvokeFast<string, string>(new StringFuncApply6(rtn), item.Caption, str, str);
      }
    }

    [Serializable]
    internal class ExporterExtensionMatcher : FSharpFunc<string, bool>
    {
      public string ext;

      internal ExporterExtensionMatcher(string ext)
      {
        this.ext = ext;
      }

      /// <summary>
      /// Case-insensitive match of the save path's extension against one exporter filter, as with
      /// ExtensionMatcher.
      /// </summary>
      public override bool Invoke(string filter)
      {
        bool rtn = string.Equals(ext, Path.GetExtension(filter), StringComparison.CurrentCultureIgnoreCase);
        return rtn;
      }
    }

    [Serializable]
    internal class ExporterHasExtension : FSharpFunc<IFileExporter, bool>
    {
      public FSharpFunc<string, bool> equals;

      internal ExporterHasExtension(FSharpFunc<string, bool> equals)
      {
        this.equals = equals;
      }

      /// <summary>
      /// True when any of the exporter's filters matches the extension.
      /// </summary>
      public override bool Invoke(IFileExporter x)
      {
        bool rtn = ListModule.Exists<string>(equals, x.FileFilters);
        return rtn;
      }
    }

    [Serializable]
    internal class ExporterContinuation : FSharpFunc<ISuccessor<ISession, IFileExporter>, FSharpOption<ISession>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<IFileExporter> Exporter;

      internal ExporterContinuation(FSharpOption<IFileExporter> exporter)
      {
        this.Exporter = exporter;
      }

      /// <summary>
      /// Same bridge as ImporterContinuation: a found exporter goes to OnContinue, while None
      /// (null) calls OnCancel and returns None.
      /// </summary>
      public override FSharpOption<ISession> Invoke(ISuccessor<ISession, IFileExporter> callback)
      {
        if (Exporter != null)
        {
          FSharpOption<IFileExporter> exporter = Exporter;
          FSharpOption<ISession> rtn = callback.OnContinue(exporter.Value);
          return rtn;
        }
        else
        {
          callback.OnCancel();
          return null;
        }
      }
    }

    [Serializable]
    internal class ReturnUnitCont : FSharpFunc<Unit, Cont<ISession, Unit>>
    {
      internal ReturnUnitCont()
      {
      }

      /// <summary>
      /// Closing step after an export; it ends the chain with a unit result.
      /// </summary>
      public override Cont<ISession, Unit> Invoke(Unit unitVar)
      {
        return Computations.cont.Return<Unit>(null);
      }
    }

    [Serializable]
    internal partial class ExportEntriesTask : FSharpFunc<IFileExporter, Cont<ISession, Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QuickAppContext @this;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string path;

      /// <summary>
      /// Snapshots the app document's entry list at the moment the exporter is chosen. It passes
      /// that snapshot and the path to Export, runs the export under the progress runner, and then
      /// ends with ReturnUnitCont.
      /// </summary>
      public override Cont<ISession, Unit> Invoke(IFileExporter selected)
      {
        Cont.Builder cont = Computations.cont;
        IContRunner contRunner = LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(this.@this.selfRef.contents);
        IFileExporter exporter = selected;
        QuickAppDocument document = ((Reactive<QuickAppDocument>)LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(this.@this.selfRef.contents).App.Document).Val;
        Cont<ISession, Unit> c = Cont.ofProgress<Unit>(contRunner.ProgressRunner, exporter.Export(Snapshot.ofEntries(document.entryList), path));
        FSharpFunc<Unit, Cont<ISession, Unit>> rtn = new ReturnUnitCont();
        return cont.Bind<Unit, Unit>(c, rtn);
      }
    }

    [Serializable]
    internal partial class ExportFileDispatcher : FSharpFunc<string, Cont<ISession, Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QuickAppContext @this;

      /// <summary>
      /// Candidate exporters, searched in list order; the first whose filters match the save path's
      /// extension is used.
      /// </summary>
      public FSharpList<IFileExporter> exporters;

      /// <summary>
      /// Chooses the exporter by the save path's extension, e.g. "table.CSV" selects an exporter
      /// listing "*.csv". A path with no matching exporter takes the OnCancel path instead of
      /// ExportEntriesTask.
      /// </summary>
      public override Cont<ISession, Unit> Invoke(string path)
      {
        Cont.Builder cont = Computations.cont;
        string ext = Path.GetExtension(path);
        FSharpFunc<IFileExporter, bool> rtn = new ExporterHasExtension(new ExporterExtensionMatcher(ext));
        FSharpOption<IFileExporter> exporter = ListModule.TryFind<IFileExporter>(rtn, exporters);
        return cont.Bind<IFileExporter, Unit>(Cont<ISession, IFileExporter>.NewCont(new ExporterContinuation(exporter)), new ExportEntriesTask(this.@this, path));
      }
    }

    [Serializable]
    internal class SaveFileDialogRequest : FSharpFunc<Unit, Cont<ISession, Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QuickAppContext @this;

      public FSharpList<IFileExporter> exporters;

      /// <summary>
      /// Dialog filter text set on the save-file message.
      /// </summary>
      public string filter;

      /// <summary>
      /// Mirror of the open-file request: it sends a SaveFileMessage through the messenger and
      /// binds the returned path to ExportFileDispatcher. It relies on the same MessengerContext
      /// cast.
      /// </summary>
      public override Cont<ISession, Unit> Invoke(Unit unitVar)
      {
        Cont.Builder cont = Computations.cont;
        Messenger messenger = ((MessengerContext)LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(this.@this.selfRef.contents)).Messenger;
        SaveFileMessage saveFileMessage = new SaveFileMessage();
        saveFileMessage.Filter = filter;
        Cont<ISession, string> c = messenger.Send<string>(saveFileMessage);
        FSharpFunc<string, Cont<ISession, Unit>> f = new ExportFileDispatcher(this.@this, exporters);
        return cont.Bind<string, Unit>(c, f);
      }
    }

    [Serializable]
    internal class DeleteEntriesTask : FSharpFunc<Unit, Cont<ISession, Unit>>
    {
      public QuickAppContext @this;

      /// <summary>
      /// Entries to detach; each is handled separately through RemoveEntryFromParent.
      /// </summary>
      public Entry[] entries;

      internal DeleteEntriesTask(QuickAppContext @this, Entry[] entries)
      {
        this.@this = @this;
        this.entries = entries;
      }

      public override Cont<ISession, Unit> Invoke(Unit unitVar)
      {
        // A null array throws ArgumentNullException with the parameter name "array" before
        // anything is removed.
        Entry[] entries = this.entries;
        if (entries != null)
        {
        }
        else
        {
          throw new ArgumentNullException("array");
        }
        int last;
        int i = 0;
        last = entries.Length - 1;
        // An empty array gives last = -1, so the loop is skipped. Three entries give last = 2: the
        // loop removes indexes 0, 1 and 2 in order and stops when i reaches 3.
        if (last >= i)
        {
          do
          {
            Entry entry = entries[i];
            QuickAppWorkflow.RemoveEntryFromParent(@this, entry);
            i = i + 1;
          } while (i != last + 1);
        }
        // Completes with Zero after all removals.
        return Computations.cont.Zero();
      }
    }

    [Serializable]
    internal class IdentityTextFunc : FSharpFunc<string, string>
    {
      internal IdentityTextFunc()
      {
      }

      public override string Invoke(string x)
      {
        return x;
      }
    }

    [Serializable]
    internal class AddNewEntryTask : FSharpFunc<Unit, Cont<ISession, Unit>>
    {
      public QuickAppContext @this;

      /// <summary>
      /// Value wrapped in the new Entry when Invoke runs.
      /// </summary>
      public object target;

      internal AddNewEntryTask(QuickAppContext @this, object target)
      {
        this.@this = @this;
        this.target = target;
      }

      /// <summary>
      /// Wraps target in a new Entry and appends it to the context's own Document entry list, while
      /// the import path appends through App.Document.
      /// </summary>
      public override Cont<ISession, Unit> Invoke(Unit unitVar)
      {
        ((Reactive<QuickAppDocument>)LanguagePrimitives.IntrinsicFunctions.CheckThis<QuickAppContext>(this.@this.selfRef.contents).Document).Val.entryList.Add(new Entry(target));
        return Computations.cont.Zero();
      }
    }
  }
}
