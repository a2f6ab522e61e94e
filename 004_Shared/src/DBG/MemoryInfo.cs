/*
 * Exposes managed and external memory figures from private static floats. The floats start at zero
 * and are only read here, so each getter returns 0.
 */
namespace DBG
{
	internal class MemoryInfo
	{		
	    public MemoryInfo()
	    {
	    }
		
		static private float fManagedMemory						= 0;
		/// <summary>
		/// forceFullCollection is not used; the stored value is returned as it is.
		/// </summary>
		static public float UsedManaged(bool forceFullCollection) 
		{
			return fManagedMemory;
		}
		
		static private float fExtUsed = 0;
		static public float UsedExt() 
		{
			return fExtUsed;
		}

		static private float fExtFree = 0;
		static public float FreeExt() 
		{
			return fExtFree;			
		}
		
		static public void ProcessExternalMemoryInfo(string sMemoryInfo) 
		{				
		}
	}
}
