using System.Collections.Generic;
using System;
using Time = System.DateTime;

/// <summary>
/// Tracks the extreme value among timed samples inside a sliding time window. Push stamps each
/// value with the clock Now (UTC unless a subclass sets its own) and queues it. Validate runs after every push and every
/// Extremum read; it drops samples older than Period and rescans the rest only when the
/// dropped sample was the current extremum. Subclasses decide what extreme means through Compare
/// and supply a start value that loses every comparison.
/// </summary>
public abstract class ExtremumHistory<DataType>
{
    //
    //  履歴が空のときCountは0。Extremumの値は未定義となる。
    //

    class Data
    {
        public Time time;
        public DataType value;
    }

    protected abstract void SetToMinValue(out DataType value);

    protected abstract int Compare(DataType d1, DataType d2);

    public new int GetHashCode()
    {
        return (Count * 123 + mPeriod.GetHashCode() * 789);
    }

    public int Count;

    //
    // エントリの内容を直接書き換えないこと。
    //
    Data mExtremum = new Data();

    //
    // エントリの内容を直接書き換えないこと。
    //
    Queue<Data> mHistory = new Queue<Data>();

    /// <summary>
    /// 履歴の存在期間を取得または設定する。
    /// </summary>
    TimeSpan mPeriod;

    /// <summary>
    /// 履歴を指定した時間だけ存在させる場合に使用する。
    /// 履歴の存在期間が0の場合、存在期間は無限とみなす。
    /// 存在期間が0の場合、履歴として保持するエントリがメモリを使い続けるため、コレクションとしては非効率になることに注意。
    /// </summary>
    public TimeSpan Period
    {
        get
        {
            return mPeriod;
        }
        set
        {
            mPeriod = value;
        }
    }

    /// <summary>
    /// 指定した時刻では、直前の履歴が最新のExtremumとして残る可能性があることに注意。
    /// </summary>
    protected virtual Time Now { get { return Shared.HighResDateTime.UtcNow; } }

    public ExtremumHistory(TimeSpan period)
    {
        mPeriod = period;
    }

    public DataType Extremum
    {
        get
        {
            Validate();
            return mExtremum.value;
        }
    }

    public int GetTimePeriod()
    {
        return (int)mPeriod.TotalMilliseconds;
    }

    public void Push(DataType value)
    {
        Data data = new Data();
        data.time = Now;
        data.value = value;
        mHistory.Enqueue(data);
        // Ties go to the newer sample, which stays in the window longer and so puts off the
        // rescan.
        if (mHistory.Count == 1 || Compare(mExtremum.value, value) <= 0)
        {
            mExtremum = data;
        }
        Count++;
        Validate();      
    }

    void Validate()
    {
        TimeSpan localPeriod = mPeriod;

        while (mHistory.Count > 0)
        {
            Data first = mHistory.Peek();

            // A sample is removed once its age exceeds Period: with a 1 s period, a sample pushed
            // at 0.0 s is still there at 1.0 s and goes after it.
            if (localPeriod <= TimeSpan.Zero || (Now - first.time) <= localPeriod)
            {
                // 削除しない。
                break;
            }

            // もう必要なくなった（localPeriodより前の）データであるため削除する。
            Count--;
            mHistory.Dequeue();
            // When the queue empties, the scan finds nothing and mExtremum keeps the removed
            // sample, so Extremum still returns its value.
            if (first == mExtremum)
            {
                // 削除した隣にある履歴の内、最大の履歴を取る。
                DataType extremum;
                SetToMinValue(out extremum);
                foreach (Data data in mHistory)
                {
                    if (Compare(extremum, data.value) <= 0)
                    {
                        extremum = data.value;
                        mExtremum = data;
                    }
                }
            }
        }
    }
}
