/*
 * Holds the current selection as a hash set, so there are no duplicates, and tracks one entry as
 * Top. Add, AddRange, Remove and Clear update the set first and then call NotifyIsSelectedChanged
 * on each affected entry. Each then raises a single Add or Remove event, so listeners see the new
 * state; Clear reports Remove rather than Reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using MoNo.Graphics;

namespace MoNo.Wpf
{
  public class SelectedEntryCollection
    : ICollection<Entry>, INotifyCollectionChanged
  {
    private readonly HashSet<Entry> _entries = new HashSet<Entry>();
    public event NotifyCollectionChangedEventHandler CollectionChanged;
    private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      if (CollectionChanged != null)
      {
        CollectionChanged(this, e);
      }
    }


    private Entry _top;
    public Entry Top
    {
      get { return _top; }
      set
      {
        // Does nothing only when value is already the sole entry. Otherwise, with {A, B} and Top =
        // A: A is taken out silently, Clear reports B removed, and Add reports A added, leaving
        // {A}.
        if (_top != value || _entries.Count != 1)
        {
          _entries.Remove(value);
          Clear();
          if (value != null) Add(value);
        }
      }
    }

    /// <summary>
    /// item must be non-null. Unselectable or already-present items return false without any
    /// notification, and a successful add makes item the Top.
    /// </summary>
    public bool Add(Entry item)
    {
      if (item.IsSelectable
        && _entries.Add(item))
      {
        _top = item;
        item.NotifyIsSelectedChanged();
        RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        return true;
      }
      return false;
    }
    public int AddRange(IEnumerable<Entry> items)
    {
      // Filters in a single pass, so a duplicate inside items is added only once; like Add, it
      // refuses entries that are not selectable.
      List<Entry> added = items.Where(e => e != null && e.IsSelectable && _entries.Add(e)).ToList();
      // A single Add event carries every accepted entry, and the first accepted entry becomes Top.
      if (added.Count > 0)
      {
        _top = added[0];
        foreach (var e in added)
        {
          e.NotifyIsSelectedChanged();
        }
        RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added));
      }
      return added.Count;
    }
    void ICollection<Entry>.Add(Entry item)
    {
      Add(item);
    }
    public bool Remove(Entry item)
    {
      if (_entries.Remove(item))
      {
        // Removing Top promotes whichever entry the hash set enumerates first, or null when the
        // set is empty.
        if (item == _top) _top = _entries.FirstOrDefault();
        
        item.NotifyIsSelectedChanged();
        RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        return true;
      }
      return false;
    }
    public void Clear()
    {
      if (_entries.Count > 0)
      {
        _top = null;
        // The set is copied before clearing so that notified entries already read as unselected,
        // and the event lists every removed item in one Remove.
        var list = new List<Entry>(_entries);
        _entries.Clear();
        foreach (var e in list)
        {
          e.NotifyIsSelectedChanged();
        }
        RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, list));
      }
    }


    public bool Contains(Entry item)
    {
      return _entries.Contains(item);
    }
    public void CopyTo(Entry[] array, int arrayIndex)
    {
      _entries.CopyTo(array, arrayIndex);
    }
    public int Count
    {
      get { return _entries.Count; }
    }
    bool ICollection<Entry>.IsReadOnly
    {
      get { return false; }
    }


    public IEnumerator<Entry> GetEnumerator()
    {
      return _entries.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return _entries.GetEnumerator();
    }
  }
}
