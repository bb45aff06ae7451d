/*
 * A scene node that keeps a single-selection property, a selection collection and an optional
 * caller-supplied collection in step, and hooks itself into views. A change to any one of the
 * three is pushed to the other two through property callbacks and CollectionChanged handlers. Two
 * reentrancy guards stop each push from echoing back to its origin. Drawing runs a second pass
 * when the first reports a transparent entry, and any Changed event invalidates the view context.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using MoNo.Graphics;
using MoNo.Core;
using MoNo.Core.NullableExtensions;
using MoNo.Ctrl;

namespace MoNo.Wpf
{
  public class SceneGraph : Node
  {
    /// <summary>
    /// Freezable cloning calls this, so clones are SceneGraph instances rather than instances of
    /// the base node type.
    /// </summary>
    protected override System.Windows.Freezable CreateInstanceCore()
    {
      return new SceneGraph();
    }

    /// <summary>
    /// Runs an action unless one is already running through this same instance. A nested call is
    /// dropped rather than deferred, and the finally block reopens the guard even if the action
    /// throws.
    /// </summary>
    private class DuplicateCallSupressor
    {
      private bool _locked;

      public void Try(Action action)
      {
        if (!_locked)
        {
          _locked = true;
          try
          {
            action();
          }
          finally
          {
            _locked = false;
          }
        }
      }
    }
    /// <summary>
    /// _dcs1 guards the SelectedEntry and SelectedEntries.Top link; _dcs2 guards the link between
    /// SelectedEntries and SelectedEntriesSource.
    /// </summary>
    private readonly DuplicateCallSupressor _dcs1 = new DuplicateCallSupressor();
    private readonly DuplicateCallSupressor _dcs2 = new DuplicateCallSupressor();


    public SceneGraph()
    {
      SelectedEntries = new SelectedEntryCollection();
      SelectedEntries.CollectionChanged += SelectedEntriesChanged;

      ViewContext = new ViewContext();


      this.Changed += (sender, e) =>
      {
        ((ViewContext)ViewContext).Invalidate();
      };


    }


    internal bool _IsTransparentMode_ { get; private set; }
    internal bool _TransparentEntryFound_ { get; set; }
    public override void Draw(ISceneContext sc)
    {
      _IsTransparentMode_ = false;
      _TransparentEntryFound_ = false;
      // The first pass starts with transparent mode off. If anything reached during that pass sets
      // _TransparentEntryFound_, the graph is drawn again with _IsTransparentMode_ true.
      base.Draw(sc);
      if (_TransparentEntryFound_)
      {
        _IsTransparentMode_ = true;
        base.Draw(sc);
      }
    }



    public SelectedEntryCollection SelectedEntries { get; private set; }



    public IViewContext ViewContext { get; private set; }
    public IEnumerable<IView> AssociatedViews { get { return ((ViewContext)ViewContext).Views; } }

    public void AttachView(IView view)
    {
      ((ViewContext)ViewContext).AddView(view);

      // Inserted at index 0, so in each of the view's four lists this graph comes before the
      // scenes already there.
      view.SceneGraph.WorldScenes.Insert(0, this);
      view.SceneGraph.CameraScenes.Insert(0, this);
      view.SceneGraph.ForegroundScenes.Insert(0, this);
      view.SceneGraph.BackgroundScenes.Insert(0, this);
    }
    public void DetachView(IView view)
    {
      ((ViewContext)ViewContext).RemoveView(view);

      view.SceneGraph.WorldScenes.Remove(this);
      view.SceneGraph.CameraScenes.Remove(this);
      view.SceneGraph.ForegroundScenes.Remove(this);
      view.SceneGraph.BackgroundScenes.Remove(this);
    }



    #region Dependency Properties

    public static readonly DependencyProperty IdlingSelectionProperty
      = PropertyHelper<SceneGraph>.Register(o => o.IdlingSelection, (self, e) =>
      {
        // The old selector is aborted before the new one is initialized with this graph.
        if (e.OldValue != null) e.OldValue.Abort();
        if (e.NewValue != null) e.NewValue.Initialize(self, OperationDriver.Default);
      });
    /// <summary>選択機能の種類。</summary>
    public IdlingSelection IdlingSelection
    {
      get { return (IdlingSelection)GetValue(IdlingSelectionProperty); }
      set { SetValue(IdlingSelectionProperty, value); }
    }


    public static readonly DependencyProperty SelectedEntryProperty      
      = PropertyHelper<SceneGraph>.Register(o => o.SelectedEntry, (self, e) =>
      {
        // Runs inside _dcs1, so the SelectedEntriesChanged that follows skips writing
        // SelectedEntry back but still mirrors the change into SelectedEntriesSource.
        self._dcs1.Try(() => self.SelectedEntries.Top = e.NewValue);
      });
    /// <summary>現在選択されているエントリー。</summary>
    public Entry SelectedEntry
    {
      get { return (Entry)GetValue(SelectedEntryProperty); }
      set { SetValue(SelectedEntryProperty, value); }
    }

    public static readonly DependencyProperty SelectedEntriesSourceProperty
      = PropertyHelper<SceneGraph>.Register(o => o.SelectedEntriesSource, (self, e) =>
      {
        if (e.OldValue != null)
        {
          // Clearing runs under _dcs2 so it is not mirrored into the old collection, which keeps
          // its items.
          self._dcs2.Try(() => self.SelectedEntries.Clear());
          if (e.OldValue is INotifyCollectionChanged)
          {
            ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= self.SelectedEntriesSourceChanged;
          }
        }
        if (e.NewValue != null)
        {
          if (e.NewValue is INotifyCollectionChanged)
          {
            ((INotifyCollectionChanged)e.NewValue).CollectionChanged += self.SelectedEntriesSourceChanged;
          }
          // Also runs under _dcs2, so the items are not written back into the collection they came
          // from; SelectedEntry becomes the first item accepted, if any.
          self._dcs2.Try(() => self.SelectedEntries.AddRange(e.NewValue));
        }
      });
    /// <summary>選択結果が格納されるコレクション。</summary>
    public IEnumerable<Entry> SelectedEntriesSource
    {
      get { return (IEnumerable<Entry>)GetValue(SelectedEntriesSourceProperty); }
      set { SetValue(SelectedEntriesSourceProperty, value); }
    }

    private void SelectedEntriesSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      _dcs2.Try(() =>
      {
        // Add, Remove and Replace are applied item by item; Move and Reset rebuild the selection
        // from the whole source.
        switch (e.Action)
        {
          case NotifyCollectionChangedAction.Add:
          case NotifyCollectionChangedAction.Remove:
          case NotifyCollectionChangedAction.Replace:
            if (e.OldItems != null) e.OldItems.OfType<Entry>().ForEach(item => SelectedEntries.Remove(item));
            if (e.NewItems != null) e.NewItems.OfType<Entry>().ForEach(item => SelectedEntries.Add(item));
            break;
          default:
            SelectedEntries.Clear();
            SelectedEntries.AddRange(SelectedEntriesSource);
            break;
        }
      });
    }
    private void SelectedEntriesChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      _dcs1.Try(() =>
      {
        SelectedEntry = SelectedEntries.Top;
      });
      // Mirrors into the source when it is an ICollection<Entry>. For example, a Clear of {A, B}
      // arrives as one Remove of both items, so both are removed from dst.
      _dcs2.Try(() =>
      {
        (SelectedEntriesSource as ICollection<Entry>).Do(dst =>
        {
          switch (e.Action)
          {
            case NotifyCollectionChangedAction.Add:
            case NotifyCollectionChangedAction.Remove:
            case NotifyCollectionChangedAction.Replace:
              if (e.OldItems != null) e.OldItems.OfType<Entry>().ForEach(item => dst.Remove(item));
              if (e.NewItems != null) e.NewItems.OfType<Entry>().ForEach(item => dst.Add(item));
              break;
            default:
              dst.Clear();
              SelectedEntries.ForEach(item => dst.Add(item));
              break;
          }
        });
      });
    }
    #endregion
  }
}
