/*
 * Holds the blood pool as a singleton. GetBloodPool creates it on first use, and ClearPools drops
 * it so the next call builds a fresh one.
 */
using UnityEngine;

public class PoolManager : M_Singleton<PoolManager>
{
		private BloodPool bloodPool;
		

		
		public BloodPool GetBloodPool ()
		{
				if (bloodPool == null) {
						bloodPool = new BloodPool ();
				}
				return bloodPool;
		}

		public void ClearPools ()
		{
				bloodPool = null;
		}

}
