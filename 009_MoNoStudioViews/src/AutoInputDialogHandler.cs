/*
 * Exported to MEF as an IMessageHandler whose factory builds an AutoInputDialog from each
 * VmInputDialog passed in.
 */
using MoNo.Wpf;
using System.ComponentModel.Composition;
using System.Windows;

namespace MoNo.Studio.Views
{
  [Export(typeof(IMessageHandler))]
  class AutoInputDialogHandler : DialogMessageHandler<VmInputDialog>
  {
    public AutoInputDialogHandler()
      : base(model => new AutoInputDialog(model))
    { }
  }
}
