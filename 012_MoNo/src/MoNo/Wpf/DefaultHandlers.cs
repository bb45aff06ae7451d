/*
 * Supplies the default IMessageHandler implementations, exported through MEF, that turn message
 * objects into continuations. Depending on the message, the continuation shows a WPF message box,
 * a Windows Forms folder browser, or a Win32 open or save dialog. Each Handle does no UI work
 * itself: it wraps the message in a continuation object, and the dialog appears only when that
 * continuation is invoked with a successor. The dialog's result is passed to the successor's
 * OnContinue, whose return value becomes the continuation's result. When a folder or file dialog
 * is dismissed, OnCancel is called instead and None is returned. File handlers share a base class
 * in which each subclass builds its dialog before the common fields are applied.
 */
using Microsoft.FSharp.Core;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Forms;

namespace MoNo.Wpf
{
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static partial class DefaultHandlers
    {
        [CompilationArgumentCounts(new int[] { 1, 0 })]
        internal static MessageBoxResult ShowMessageBox(MessageBoxMessage message)
        {
            // The message supplies the text, caption, buttons and icon. The call blocks until the
            // box is closed and returns the result WPF reports.
            return System.Windows.MessageBox.Show(message.text, message.CaptionText, message.ButtonChoice, message.ImageKind);
        }
        /// <summary>
        /// unitVar0 is not used. Yes gives Some(true), No gives Some(false), and any other result,
        /// such as Cancel, gives None (null).
        /// </summary>
        internal static FSharpOption<bool> ShowYesNoCancel(YesNoCancelMessage message, Unit unitVar0)
        {
            // YesNoCancelMessage is passed here as a MessageBoxMessage.
            switch (ShowMessageBox(message))
            {
                case MessageBoxResult.Yes:
                    return FSharpOption<bool>.Some(true);
                case MessageBoxResult.No:
                    return FSharpOption<bool>.Some(false);
                default:
                    return null;
            }
        }
        [Serializable]
        [Export(typeof(IMessageHandler))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class InformationMessageHandler : MessageHandler<InformationMessage>
        {
            public override Cont<ISession, Unit> Handle(InformationMessage message)
            {
                // No box is shown yet; the message is only captured until the continuation is
                // invoked.
                return Cont<ISession, Unit>.NewCont(new InformationContinuation(message));
            }
        }
        [Serializable]
        internal class InformationContinuation : FSharpFunc<ISuccessor<ISession, Unit>, FSharpOption<ISession>>
        {
            public InformationMessage message;
            internal InformationContinuation(InformationMessage message)
            {
                this.message = message;
            }
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, Unit> callback)
            {
                // The box blocks until closed, and its result is discarded.
                DefaultHandlers.ShowMessageBox(message);
                // Whichever button was pressed, the workflow continues with unit, and the
                // successor's return value is returned as is.
                return callback.OnContinue((Unit)null);
            }
        }
        [Serializable]
        [Export(typeof(IMessageHandler))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class ErrorMessageHandler : MessageHandler<ErrorMessage>
        {
            public override Cont<ISession, Unit> Handle(ErrorMessage message)
            {
                return Cont<ISession, Unit>.NewCont(new ErrorContinuation(message));
            }
        }
        [Serializable]
        internal class ErrorContinuation : FSharpFunc<ISuccessor<ISession, Unit>, FSharpOption<ISession>>
        {
            public ErrorMessage message;
            internal ErrorContinuation(ErrorMessage message)
            {
                this.message = message;
            }
            /// <summary>
            /// Like an information message, the error box goes on with unit once it is closed.
            /// </summary>
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, Unit> callback)
            {
                DefaultHandlers.ShowMessageBox(message);
                return callback.OnContinue((Unit)null);
            }
        }
        [Serializable]
        [Export(typeof(IMessageHandler))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class OKCancelMessageHandler : MessageHandler<OKCancelMessage, bool>
        {
            public override Cont<ISession, bool> Handle(OKCancelMessage message)
            {
                // Shares the pattern of the other handlers: the box appears only when the returned
                // Cont runs.
                return Cont<ISession, bool>.NewCont(new OKCancelContinuation(message));
            }
        }
        [Serializable]
        internal partial class OKCancelContinuation : FSharpFunc<ISuccessor<ISession, bool>, FSharpOption<ISession>>
        {
            public OKCancelMessage message;
            internal OKCancelContinuation(OKCancelMessage message)
            {
                this.message = message;
            }
            /// <summary>
            /// OK continues with true; any other button continues with false.
            /// </summary>
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, bool> callback)
            {
                // For example, Cancel yields false, so the successor cannot tell Cancel apart from
                // any other non-OK result.
                return callback.OnContinue(DefaultHandlers.ShowMessageBox(message) == MessageBoxResult.OK);
            }
        }
        [Serializable]
        [Export(typeof(IMessageHandler))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class YesNoMessageHandler : MessageHandler<YesNoMessage, bool>
        {
            public override Cont<ISession, bool> Handle(YesNoMessage message)
            {
                return Cont<ISession, bool>.NewCont(new YesNoContinuation(message));
            }
        }
        [Serializable]
        internal partial class YesNoContinuation : FSharpFunc<ISuccessor<ISession, bool>, FSharpOption<ISession>>
        {
            public YesNoMessage message;
            internal YesNoContinuation(YesNoMessage message)
            {
                this.message = message;
            }
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, bool> callback)
            {
                // Yes gives true. No and every other result give false, so this handler never
                // cancels.
                return callback.OnContinue(DefaultHandlers.ShowMessageBox(message) == MessageBoxResult.Yes);
            }
        }
        [Serializable]
        [Export(typeof(IMessageHandler))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class YesNoCancelMessageHandler : MessageHandler<YesNoCancelMessage, FSharpOption<bool>>
        {
            public override Cont<ISession, FSharpOption<bool>> Handle(YesNoCancelMessage message)
            {
                return Cont<ISession, FSharpOption<bool>>.NewCont(new YesNoCancelContinuation(message));
            }
        }
        [Serializable]
        internal partial class YesNoCancelContinuation : FSharpFunc<ISuccessor<ISession, FSharpOption<bool>>, FSharpOption<ISession>>
        {
            public YesNoCancelMessage message;
            internal YesNoCancelContinuation(YesNoCancelMessage message)
            {
                this.message = message;
            }
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, FSharpOption<bool>> callback)
            {
                // null is the unit argument. A None result still goes through OnContinue, not
                // OnCancel, so Cancel arrives at the successor as a value.
                return callback.OnContinue(DefaultHandlers.ShowYesNoCancel(message, null));
            }
        }
        [Serializable]
        [Export(typeof(IMessageHandler))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class SelectFolderMessageHandler : MessageHandler<SelectFolderMessage, string>
        {
            public override Cont<ISession, string> Handle(SelectFolderMessage message)
            {
                return Cont<ISession, string>.NewCont(new SelectFolderContinuation(message));
            }
        }
        [Serializable]
        internal class SelectFolderContinuation : FSharpFunc<ISuccessor<ISession, string>, FSharpOption<ISession>>
        {
            public SelectFolderMessage message;
            internal SelectFolderContinuation(SelectFolderMessage message)
            {
                this.message = message;
            }
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, string> callback)
            {
                // A new dialog is built on each invocation, and the message's settings are copied
                // onto it before it is shown.
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                dialog.ShowNewFolderButton = message.ShowNewFolderValue;
                dialog.SelectedPath = message.SelectedPathValue;
                dialog.Description = message.DescriptionValue;
                // Only OK counts as a choice; any other result takes the cancel path below.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // SelectedPath is read after the dialog closes, so it holds the folder the
                    // user picked.
                    return callback.OnContinue(dialog.SelectedPath);
                }
                // The successor is told of the cancel, and None is returned instead of a continued
                // session.
                callback.OnCancel();
                return null;
            }
        }
        [Serializable]
        [AbstractClass]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal abstract class FileMessageHandlerBase<TMessage> : MessageHandler<TMessage, string> where TMessage : FileMessage
        {
            /// <summary>
            /// Each subclass creates and configures its own kind of dialog. The title, directory
            /// and file name shared by all file messages are applied afterwards by
            /// FileDialogContinuation.
            /// </summary>
            public abstract Microsoft.Win32.FileDialog GetFileDialog(TMessage message);
            public override Cont<ISession, string> Handle(TMessage message)
            {
                // The handler itself is captured so the continuation can call GetFileDialog later,
                // which builds a fresh dialog on every run.
                return Cont<ISession, string>.NewCont(new FileDialogContinuation<TMessage>(this, message));
            }
        }
        [Serializable]
        internal partial class FileDialogContinuation<TMessage> : FSharpFunc<ISuccessor<ISession, string>, FSharpOption<ISession>> where TMessage : FileMessage
        {
            public DefaultHandlers.FileMessageHandlerBase<TMessage> @this;
            public TMessage message;
            internal FileDialogContinuation(DefaultHandlers.FileMessageHandlerBase<TMessage> @this, TMessage message)
            {
                this.@this = @this;
                this.message = message;
            }
            public override FSharpOption<ISession> Invoke(ISuccessor<ISession, string> callback)
            {
                Microsoft.Win32.FileDialog dialog = this.@this.GetFileDialog(message);
                // Null or empty message values leave the dialog's own default for that field.
                if (!String.IsNullOrEmpty(message.DirectoryValue))
                {
                    dialog.InitialDirectory = message.DirectoryValue;
                }
                if (!String.IsNullOrEmpty(message.FileNameValue))
                {
                    dialog.FileName = message.FileNameValue;
                }
                if (!String.IsNullOrEmpty(message.TitleValue))
                {
                    dialog.Title = message.TitleValue;
                }
                // ShowDialog returns bool?, and both false and null are treated as no file chosen.
                if (dialog.ShowDialog() == true)
                {
                    // Only the FileName string is passed on; in a multi-select dialog this is the
                    // first selected file.
                    return callback.OnContinue(dialog.FileName);
                }
                // As with the folder dialog, a dismissed dialog calls OnCancel and yields None.
                callback.OnCancel();
                return null;
            }
        }
        [Serializable]
        [Export(typeof(IMessageHandler))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class OpenFileMessageHandler : FileMessageHandlerBase<OpenFileMessage>
        {
            public override Microsoft.Win32.FileDialog GetFileDialog(OpenFileMessage message)
            {
                // Open dialogs take a filter and the multi-select setting from the message.
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.Filter = message.FilterValue;
                dialog.Multiselect = message.MultiselectEnabled;
                return dialog;
            }
        }
        [Serializable]
        [Export(typeof(IMessageHandler))]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class SaveFileMessageHandler : FileMessageHandlerBase<SaveFileMessage>
        {
            public override Microsoft.Win32.FileDialog GetFileDialog(SaveFileMessage message)
            {
                // Save dialogs take only the filter; everything else comes from the shared fields.
                Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
                dialog.Filter = message.FilterValue;
                return dialog;
            }
        }
    }
}
