/*
 * RefCounter is the debug companion of a reference-counted object. The owner reports each new
 * count after it changes. The counter records a labelled stack trace for construction and for
 * every change, and asserts that counts stay valid. It logs the first 20 records when a check
 * fails or when it is finalized with a nonzero count.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

/**
 * \defgroup mainutils Main utilities
 * \ingroup base
 * @{
 */
namespace DBG
{
	public class RefCounter
	{		
		/// <summary>
		/// Starts at 1 to match the reference the constructor implies.
		/// </summary>
		private int											mRefCount = 1;
		private StackTrace									mFirstAllocStack; 
		private List<string>								mPoints = new List<string>();
	    private System.Type firstAllocType;
		
	    public RefCounter()
	    {
			mFirstAllocStack = new StackTrace();
			// Frame 0 is this constructor, so frame 1 is the method that created the counter; its
			// declaring type labels later messages.
			firstAllocType = mFirstAllocStack.GetFrame(1).GetMethod().DeclaringType;
			mPoints.Add ("Construct []\n" + new StackTrace ().ToString ());
	    }
		
		/// <summary>
		/// Static, so one lock serializes every RefCounter instance, not just this one.
		/// </summary>
		static private object mLocker = new object();
		
		/// <summary>
		/// The count passed in must exceed 1. A value of 1 means the count went from 0 to 1, which
		/// is an AddRef after the last release.
		/// </summary>
		public void IncRefCount(int afterIncRefCount) {
			lock (mLocker) {
				Diagnostics.Assert (afterIncRefCount > 1, "AddRef() in " + firstAllocType + " after last release");
				mPoints.Add ("AddRef [" + afterIncRefCount + "]\n" + new StackTrace ().ToString ());
				if (afterIncRefCount <= 1) {
					DumpLogs (20);
				}
				mRefCount = afterIncRefCount;
			}
		}

		public void DecRefCount(int afterDecRefCount) {
			lock (mLocker) {
				mPoints.Add ("Release [" + afterDecRefCount + "]\n" + new StackTrace ().ToString ());
				
				// Example: releasing at count 0 reports -1, which fails here and dumps the
				// history.
				Diagnostics.Assert(afterDecRefCount >= 0, "Ref count ["+firstAllocType+"] undeflow\n" + mFirstAllocStack.ToString());
				if (afterDecRefCount < 0) {
					DumpLogs (20);
				}
				mRefCount = afterDecRefCount;
			}
		}

		/// <summary>
		/// Resets the count to 1, but the record is labelled with mRefCount + 1, so it reads
		/// "AddRef* [2]".
		/// </summary>
		public void Revive(){
			lock (mLocker) {
				mRefCount = 1;
				mPoints.Add("AddRef* ["+ (mRefCount + 1) +"]\n"+ new StackTrace().ToString());
			}				
		}

		/// <summary>
		/// Runs on the finalizer thread. Any count other than 0 at collection is logged as an
		/// error.
		/// </summary>
		~RefCounter()
		{
			if(mRefCount != 0)
			{
				lock (mLocker) {
					Log.e("Ref count in DESTRUCTOR ["+firstAllocType+": '" + ToString() + "']  = "+mRefCount);
					DumpLogs (20);
				}
			}
		}

		private void DumpLogs(int maxCount) {
			// Only the oldest entries are printed. With 35 records and maxCount 20, entries 0
			// through 19 are logged.
			int count = Math.Min (mPoints.Count, maxCount);
			for (int i = 0; i < count; i++) {
				Log.w (mPoints[i]);
			}
		}

		private string DumpStrLogs(int maxCount) {
			string result = string.Empty;
			int count = Math.Min (mPoints.Count, maxCount);
			for (int i = 0; i < count; i++) {
				result += "\n" + mPoints[i];
			}
			return result;
		}
	}
}
/** @}*/
