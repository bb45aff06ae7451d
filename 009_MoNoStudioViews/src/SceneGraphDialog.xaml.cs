/*
 * Shows the model's scene-graph entries in its panel and hands the panel a selection collection
 * owned by the window. The panel fills that collection. Each change then sets the panel's single
 * selected entry to the first item and asks the model for context-menu items built for the new
 * selection.
 */
using MoNo.Wpf;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace MoNo.Studio.Views
{
  public partial class SceneGraphDialog : Window
  {
    private readonly ObservableCollection<Entry> selectedEntries = new ObservableCollection<Entry>();

    public SceneGraphDialog(ISceneGraphDialogModel model)
    {
      this.InitializeComponent();
      this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

      this.sgPanel.Entries = model.Entries;
      this.sgPanel.SelectedEntries = this.selectedEntries;
      this.selectedEntries.CollectionChanged += (sender, e) =>
      {
        this.sgPanel.SelectedEntry = this.selectedEntries.FirstOrDefault();
        this.sgPanel.ContextMenuItemsSource = model.CreateContextMenuItems(this.selectedEntries);
      };

      this.btnExport.Command = model.ExportCommand;
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
  }
}
