/*
 * Exported to MEF as an IMessageHandler; its factory wraps a VmViewportSetting in a new
 * ViewportSettingDialog.
 */
using MoNo.Wpf;
using System.ComponentModel.Composition;
using System.Windows;

namespace MoNo.Studio.Views
{
  [Export(typeof(IMessageHandler))]
  class ViewportDialogHandler : DialogMessageHandler<VmViewportSetting>
  {
    public ViewportDialogHandler()
      : base(setting => new ViewportSettingDialog(setting))
    { }
  }
}
