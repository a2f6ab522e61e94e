/*
 * A queue over a ring buffer that also takes items at its head and is walked either way
 * (CycleQueue<T>), and the two directions it can be walked in.
 */
using System;
using System.Collections.Generic;

namespace Shared
{
  public class CycleQueue
  {
    public enum EnumerationOrder
    {
      HeadToTail,
      TailToHead,

      // The names the client's chunk chains use.
      STRAIGHT = HeadToTail,
      REVERSE = TailToHead
    }
  }

  public class CycleQueue<T>
  {
    private T[] mItems = new T[8];
    private int mHead;
    private int mCount;

    public CycleQueue()
    {
    }

    public int Count
    {
      get { return mCount; }
    }

    /// <summary>
    /// The item Dequeue would give; the queue must not be empty.
    /// </summary>
    public T Head
    {
      get
      {
        if (mCount == 0)
          throw new InvalidOperationException("The queue is empty");
        return mItems[mHead];
      }
    }

    public void Enqueue(T item)
    {
      Grow();
      mItems[(mHead + mCount) % mItems.Length] = item;
      ++mCount;
    }

    /// <summary>
    /// Puts the item before all others: the next Dequeue gives it.
    /// </summary>
    public void EnqueueToHead(T item)
    {
      Grow();
      mHead = (mHead + mItems.Length - 1) % mItems.Length;
      mItems[mHead] = item;
      ++mCount;
    }

    public T Dequeue()
    {
      T item = Head;
      mItems[mHead] = default(T);
      mHead = (mHead + 1) % mItems.Length;
      --mCount;
      return item;
    }

    public void Clear()
    {
      Array.Clear(mItems, 0, mItems.Length);
      mHead = 0;
      mCount = 0;
    }

    /// <summary>
    /// HeadToTail (STRAIGHT) gives the items in the order Dequeue would, TailToHead (REVERSE)
    /// the other way round. The queue must not change during the enumeration.
    /// </summary>
    public IEnumerable<T> Enumerate(CycleQueue.EnumerationOrder order)
    {
      if (order == CycleQueue.EnumerationOrder.HeadToTail)
      {
        for (int i = 0; i < mCount; ++i)
          yield return mItems[(mHead + i) % mItems.Length];
      }
      else
      {
        for (int i = mCount - 1; i >= 0; --i)
          yield return mItems[(mHead + i) % mItems.Length];
      }
    }

    private void Grow()
    {
      if (mCount < mItems.Length)
        return;

      var items = new T[mItems.Length * 2];
      for (int i = 0; i < mCount; ++i)
        items[i] = mItems[(mHead + i) % mItems.Length];
      mItems = items;
      mHead = 0;
    }
  }
}
