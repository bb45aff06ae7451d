/*
 * Tree control whose entries, selection collection, single selected entry and context-menu items
 * are all supplied from outside through dependency properties. Picking a tree item rewrites the
 * owner's SelectedEntries collection. In SceneGraphDialog the owner reacts by setting
 * SelectedEntry and ContextMenuItemsSource back, and the latter is pushed straight into the
 * cmenu's ItemsSource.
 */
using MoNo;
using MoNo.Wpf;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MoNo.Studio.Views
{
  using self = MoNo.Studio.Views.SceneGraphPanel;

  public partial class SceneGraphPanel : UserControl
  {
    public static readonly DependencyProperty EntriesProperty =
      PropertyHelper<self>.Register(o => o.Entries);

    public static readonly DependencyProperty SelectedEntriesProperty =
      PropertyHelper<self>.Register(o => o.SelectedEntries);

    public static readonly DependencyProperty SelectedEntryProperty =
      PropertyHelper<self>.Register(o => o.SelectedEntry);

    /// <summary>
    /// The callback copies each new value into cmenu, so the menu always shows the list that was
    /// set last.
    /// </summary>
    public static readonly DependencyProperty ContextMenuItemsSourceProperty =
      PropertyHelper<self>.Register(o => o.ContextMenuItemsSource, (self, e) => { self.cmenu.ItemsSource = e.NewValue; });

    public IEnumerable<Entry> Entries
    {
      get { return (IEnumerable<Entry>)this.GetValue(EntriesProperty); }
      set { this.SetValue(EntriesProperty, value); }
    }

    public IEnumerable<Entry> SelectedEntries
    {
      get { return (IEnumerable<Entry>)this.GetValue(SelectedEntriesProperty); }
      set { this.SetValue(SelectedEntriesProperty, value); }
    }

    public Entry SelectedEntry
    {
      get { return (Entry)this.GetValue(SelectedEntryProperty); }
      set { this.SetValue(SelectedEntryProperty, value); }
    }

    public IEnumerable<MenuItem> ContextMenuItemsSource
    {
      get { return (IEnumerable<MenuItem>)this.GetValue(ContextMenuItemsSourceProperty); }
      set { this.SetValue(ContextMenuItemsSourceProperty, value); }
    }

    public SceneGraphPanel()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// The entry picked in the tree becomes the only one in SelectedEntries, when the owner gave a
    /// collection there.
    /// </summary>
    void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      // When SelectedEntries is only an IEnumerable, the cast yields null and the pick is not
      // recorded.
      var list = this.SelectedEntries as ICollection<Entry>;
      if (list != null)
      {
        // Clearing first keeps at most one entry. With an ObservableCollection this raises two
        // changes, so an owner briefly sees an empty selection.
        list.Clear();
        // A null or non-Entry pick leaves the collection empty.
        if (e.NewValue is Entry)
          list.Add((Entry)e.NewValue);
      }
    }
  }
}
