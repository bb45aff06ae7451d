/*
 * Hands out integer IDs from 1 up to 256³ and stores an object under each one. The IDs sit in a
 * three-level tree of 256-slot BlockLists, indexed by the three bytes of ID − 1. Each BlockList
 * keeps a circular doubly linked chain of its free slots. A level-three slot leaves its chain when
 * allocated, and a parent slot leaves its own chain once its child has no free slots, so Alloc()
 * finds a free ID by following three chain tops. Free puts each slot back at the top of its own
 * chain and re-adds parents that had left theirs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MoNo.Graphics.Sub
{
  internal class ObjectAllocator
  {
    /// <summary>
    /// Slot i holds the BlockList for IDs whose high byte of ID − 1 is i; child lists are created
    /// on first use.
    /// </summary>
    readonly BlockList _blocks = new BlockList();
    int _count = 0;

    public int Count { get { return _count; } }

    public IEnumerable<int> IDs
    {
      get
      {
        for (int i = 0; i < 256; i++)
        {
          var blocks_i = _blocks[i] as BlockList;
          if (blocks_i == null) continue;
          for (int j = 0; j < 256; j++)
          {
            var block_ij = blocks_i[j] as BlockList;
            if (block_ij == null) continue;
            for (int k = 0; k < 256; k++)
            {
              if (!block_ij.ChainContains(k))
              {
                // Yields allocated IDs in ascending order, since a slot outside its chain is
                // allocated.
                yield return ((i << 16) | (j << 8) | k) + 1;
              }
            }
          }
        }
      }
    }

    public bool Contains(int id)
    {
      if (id-- <= 0) return false;
      // Splits ID − 1 into bytes: ID 300 gives 299, which is i = 0, j = 1, k = 43.
      var i = id / (256 * 256);
      var j = id % (256 * 256) / 256;
      var k = id % 256;
      var block_i = _blocks[i] as BlockList;
      if (block_i == null) return false;
      var block_ij = block_i[j] as BlockList;
      if (block_ij == null) return false;
      return !block_ij.ChainContains(k);
    }

    public object this[int id]
    {
      get
      {
        if (id-- <= 0) throw new IndexOutOfRangeException();
        var i = id / (256 * 256);
        var j = id % (256 * 256) / 256;
        var k = id % 256;
        var block_i = _blocks[i] as BlockList;
        if (block_i == null) throw new KeyNotFoundException(string.Format("id = {0}", id + 1));
        var block_ij = block_i[j] as BlockList;
        if (block_ij == null) throw new KeyNotFoundException(string.Format("id = {0}", id + 1));
        if (block_ij.ChainContains(k)) throw new KeyNotFoundException(string.Format("id = {0}", id + 1));
        return block_ij[k];
      }
      set
      {
        // Setting an unallocated ID allocates it first, so the setter can place a value under a
        // chosen ID.
        if (!Contains(id))
        {
          Alloc(id);
        }
        if (id-- <= 0) throw new IndexOutOfRangeException();
        var i = id / (256 * 256);
        var j = id % (256 * 256) / 256;
        var k = id % 256;
        ((BlockList)((BlockList)_blocks[i])[j])[k] = value;
      }
    }

    // 空いている ID を新たに確保する
    public int Alloc()
    {
      if (_blocks.IsFull) throw new Exception("ObjectAllocator.Alloc() に失敗");
      var i = _blocks.ChainTop;
      var block_i = _blocks[i] as BlockList;
      if (block_i == null)
      {
        block_i = new BlockList();
        _blocks[i] = block_i;
      }
      var j = block_i.ChainTop;
      var block_ij = block_i[j] as BlockList;
      if (block_ij == null)
      {
        block_ij = new BlockList();
        block_i[j] = block_ij;
      }
      var k = block_ij.ChainTop;
      block_ij.RemoveFromChain(k);
      if (block_ij.IsFull)
      {
        block_i.RemoveFromChain(j);
      }
      if (block_i.IsFull)
      {
        _blocks.RemoveFromChain(i);
      }
      _count++;
      // The first call gives (0, 0, 0), which is ID 1. Once slots 0 to 255 of block (0, 0) are
      // taken, that block leaves the chain, and the next call gives j = 1, which is ID 257.
      return ((i << 16) | (j << 8) | k) + 1;
    }

    // ID を指定して確保する
    public void Alloc(int id)
    {
      if (id-- <= 0) throw new IndexOutOfRangeException();
      var i = id / (256 * 256);
      var j = id % (256 * 256) / 256;
      var k = id % 256;
      // IDs beyond 256³ return here without being counted.
      if (i >= 256) return; // too big
      var block_i = _blocks[i] as BlockList;
      if (block_i == null)
      {
        block_i = new BlockList();
        _blocks[i] = block_i;
      }
      var block_ij = block_i[j] as BlockList;
      if (block_ij == null)
      {
        block_ij = new BlockList();
        block_i[j] = block_ij;
      }
      block_ij.RemoveFromChain(k);
      if (block_ij.IsFull)
      {
        block_i.RemoveFromChain(j);
      }
      if (block_i.IsFull)
      {
        _blocks.RemoveFromChain(i);
      }
      _count++;
    }

    // ID を解放する
    public void Free(int id)
    {
      if (id-- <= 0) throw new IndexOutOfRangeException(); // 0 よりも小さい ID は無い。
      var i = id / (256 * 256);
      var j = id % (256 * 256) / 256;
      var k = id % 256;
      // The ID must already be allocated, because its blocks are cast without checks. The stored
      // value stays in the slot until it is overwritten.
      var block_i = (BlockList)_blocks[i];
      {
        var block_ij = (BlockList)block_i[j];
        block_ij.AddToChain(k);
        if (!block_i.ChainContains(j))
        {
          block_i.AddToChain(j);
        }
      }
      if (!_blocks.ChainContains(i))
      {
        _blocks.AddToChain(i);
      }
      _count--;
    }

    // ID を新たに確保して値を格納する。
    public int Put(object val)
    {
      var id = Alloc();
      this[id] = val;
      return id;
    }

    public bool Find(int id, out object val)
    {
      if (Contains(id))
      {
        val = this[id];
        return true;
      }
      val = null;
      return false;
    }
  }

  /// <summary>
  /// A 256-slot array with a chain of free slot indices threaded through Next and Prev; slots
  /// outside the chain link to themselves. Data holds either a child BlockList or a stored value,
  /// and _count counts the slots whose Data is not null.
  /// </summary>
  class BlockList
  {
    /// <summary>
    /// The value 256 marks an empty chain, which is why this field is an int while the links are
    /// bytes.
    /// </summary>
    int _top = 0; // 1 要素ブロック
    int _count = 0;

    readonly Node[] _nodes = new Node[256]; // 1 ブロック
    struct Node
    {
      public byte Next;
      public byte Prev;
      public object Data;
    }

    public BlockList()
    {
      for (int i = 0; i < _nodes.Length; i++)
      {
        // Byte wraparound links 255 to 0 and 0 back to 255, closing a ring in which every slot is
        // free.
        _nodes[i].Next = (byte)(i + 1);
        _nodes[i].Prev = (byte)(i - 1);
      }
    }

    public object this[int i]
    {
      get { return _nodes[i].Data; }
      set
      {
        if (_nodes[i].Data != null)
        {
          _count--;
        }
        _nodes[i].Data = value;
        if (_nodes[i].Data != null)
        {
          _count++;
        }
      }
    }

    public bool ChainContains(int i)
    {
      // A lone chain member also links to itself, so the top is checked as well.
      return _top == i || _nodes[i].Next != i || _nodes[i].Prev != i;
    }

    public bool IsFull
    {
      get { return _top == 256; }
    }

    public bool IsEmpty
    {
      get { return _count == 0; }
    }

    public int ChainTop
    {
      get { return _top; }
    }

    public void RemoveFromChain(int i)
    {
      var n = _nodes[i].Next;
      var p = _nodes[i].Prev;
      // Removing the last member only empties the chain, because that node already links to
      // itself.
      if (n == i)
      {
        _top = 256;
        return;
      }
      _nodes[n].Prev = p;
      _nodes[p].Next = n;
      _nodes[i].Next = (byte)i;
      _nodes[i].Prev = (byte)i;
      _top = n;
    }

    public void AddToChain(int i)
    {
      if (IsFull)
      {
        _nodes[i].Next = (byte)i;
        _nodes[i].Prev = (byte)i;
      }
      else
      {
        // Inserts i just before the current top, and i becomes the new top.
        var n = (byte)_top;
        var p = _nodes[_top].Prev;
        _nodes[i].Next = n;
        _nodes[i].Prev = p;
        _nodes[n].Prev = (byte)i;
        _nodes[p].Next = (byte)i;
      }
      _top = i;
    }
  }
}
