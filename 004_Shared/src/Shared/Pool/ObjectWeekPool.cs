/*
 * Hands out reusable objects of one type from 512-slot chunks, filled in order, and never takes
 * objects back one by one. PrepareForReuse resets every object handed out and rewinds to the first
 * chunk, so callers must not hold objects past that call. Dispose starts over with one empty
 * chunk.
 */
using System;
using System.Collections.Generic;

namespace Shared.Pool
{
    public class ObjectWeekPool<T> : ThreadSingleton<ObjectWeekPool<T>>, IObjectWeekPool where T : class, ICollectableWeek, new()
    {
        /// <summary>
        /// Index in mData of the chunk being filled; the chunks after it hold no objects that have
        /// been handed out.
        /// </summary>
        private int mId;
        private readonly List<Chunk> mData = new List<Chunk>();
        private Chunk mHead;

        public ObjectWeekPool()
        {
            mHead = new Chunk();
            mData.Add(mHead);
            mId = 0;
        }

        public static T Allocate()
        {
            return ThreadSingleton<ObjectWeekPool<T>>.Instance.AllocateImpl();
        }

        private T AllocateImpl()
        {
            var result = mHead.Allocate();
            // The head chunk is full, so move to the next kept chunk or add one. Example: the
            // 513th call finds chunk 0 full, sets mId to 1 and takes slot 0 of chunk 1.
            if (result == null)
            {
                mId++;
                if (mId < mData.Count)
                    mHead = mData[mId];
                else
                {
                    mHead = new Chunk();
                    mData.Add(mHead);
                }
                result = mHead.Allocate();
            }
            return result;
        }

        protected override void PrepareForReuse()
        {
            for(var i=0;i<=mId;i++)
                mData[i].PrepareForReuse();
            mId = 0;
            mHead = mData[0];
        }

        protected override void Dispose()
        {
            mData.Clear();
            mHead = new Chunk();
            mData.Add(mHead);
            mId = 0;
        }

        private class Chunk
        {
            private static readonly int mCapacity = 512;
            private readonly T[] mList;
            private int mPosition;

            public Chunk()
            {
                mPosition = 0;
                mList = new T[mCapacity];
            }

            public int Capacity { get { return mCapacity; } }
            public int Count { get { return mPosition; } }

            public T Allocate()
            {
                if (mPosition < mCapacity)
                {
                    var result = mList[mPosition];
                    // A slot's object is created once and kept, so later rounds return the same
                    // instance after its Reset.
                    if (result == null)
                    {
                        result = new T();
                        mList[mPosition] = result;
                    }
                    mPosition++;

                    return result;
                }

                return null;
            }

            public void PrepareForReuse()
            {
                for (var i = 0; i < mPosition; i++)
                    mList[i].Reset();
                mPosition = 0;
            }
        }
    }
}
