/*
 * Exported to MEF as an IMessageHandler; its factory turns an ISceneGraphDialogModel into a
 * SceneGraphDialog.
 */
using MoNo.Studio;
using MoNo.Wpf;
using System.ComponentModel.Composition;
using System.Windows;

namespace MoNo.Studio.Views
{
  [Export(typeof(IMessageHandler))]
  class SceneGraphDialogHandler : DialogMessageHandler<ISceneGraphDialogModel>
  {
    public SceneGraphDialogHandler()
      : base(model => new SceneGraphDialog(model))
    { }
  }
}
