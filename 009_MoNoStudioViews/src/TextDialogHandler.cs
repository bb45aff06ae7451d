/*
 * Exported to MEF as an IMessageHandler creating a TextDialog for each VmTextDialog.
 */
using MoNo.Wpf;
using System.ComponentModel.Composition;
using System.Windows;

namespace MoNo.Studio.Views
{
  [Export(typeof(IMessageHandler))]
  class TextDialogHandler : DialogMessageHandler<VmTextDialog>
  {
    public TextDialogHandler()
      : base(vm => new TextDialog(vm))
    { }
  }
}
