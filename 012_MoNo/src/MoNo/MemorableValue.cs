/*
 * Lets a reactive value take part in undo history. ReactiveMemorable holds a History reference on
 * its current value for as long as it is itself referenced, and it calls StartEdit on each real
 * change. ReactiveBackup copies the value out and writes it back.
 */
using MoNo.Core;

using System;

namespace MoNo
{
  [Serializable]
  public class ReactiveMemorable<a> : Reactive<a>, IMemorable
  {
    internal HistoryRefCount<MementoByBackup<ReactiveBackup<a>>> refcount;

    public ReactiveMemorable(a init) : base(init)
    {
    }
    #region Reactive<a>
    public override void OnPropertyChanging(a oldval, a newval)
    {
      // An equal value is ignored, so it neither moves references nor starts an edit.
      if (!object.Equals(oldval, newval))
      {
        // History references move from the old value to the new one only while this object is
        // referenced.
        if (refcount.Value > 0)
        {
          History.Release(oldval);
          History.AddRef(newval);
        }
        var _ = refcount.StartEdit(this);
      }
    }
    #endregion Reactive<a>

    #region IMemorable
    /// <summary>
    /// Only the first AddRef references the value. For example, after two AddRef calls and one
    /// Release the value is still held, and the second Release drops it.
    /// </summary>
    void IMemorable.AddRef()
    {
      if (refcount.Value == 0) History.AddRef(this.Val);
      refcount.AddRef();
    }

    void IMemorable.Release()
    {
      refcount.Release();
      if (refcount.Value == 0) History.Release(this.Val);
    }
    #endregion IMemorable
  }

  [Serializable]
  public class ReactiveBackup<a> : Backup<ReactiveMemorable<a>>
  {
    internal a value;
    protected override void BackupFrom(ReactiveMemorable<a> src)
    {
      value = src.Val;
    }

    protected override void RecoveryTo(ReactiveMemorable<a> dst)
    {
      dst.Val = value;
    }
  }
}
