/*
 * Picks a device quality tier once, on the first read of CurrentQuality. The tier comes from
 * system memory, is lowered when graphics memory rates worse, and is forced to Worst for a fixed
 * list of device models. P can overwrite the tier from the screen width. Setting hasInit to false
 * makes the next read detect it again.
 */
using System;
using UnityEngine;

public class QualityManager
{
		public static bool hasInit;
		private static Quality currentQuality = Quality.Low;

		public static Quality CurrentQuality {
				get {
						if (!hasInit)
								DetectQuality();
						return currentQuality;
				}
		}

		private static void DetectQuality ()
		{
				hasInit = true;
				Quality memQuality = GetMemoryQuality ();
				Quality gMemQuality = GetGMemoryQuality ();

				// The tiers are compared in enum order. When graphics memory rates lower, the
				// result is the memory tier's underlying value minus 100.
				if (gMemQuality < memQuality) {
						currentQuality = (Quality)((int)memQuality - 100);
				} else
						currentQuality = memQuality;

				// Listed models get Worst no matter what memory they report.
				string model = Platform.GetPhoneModel ();
				if (model != null)
						if (model.Equals ("GT-P5110") || model.Equals ("XT910") || model.Equals ("Galaxy Nexus") || model.Equals ("GT-P3110") || model.Equals ("SM-T210")) {
								Debug.Log ("ChangeToWorst");
								currentQuality = Quality.Worst;
						}

		
				Debug.Log ("model :" + model);
				Debug.Log ("Quality :" + currentQuality);
				Debug.Log ("Mem: " + SystemInfo.systemMemorySize);
				Debug.Log ("Graphic Mem :" + SystemInfo.graphicsMemorySize);
		}

		public static Quality GetMemoryQuality ()
		{
				// Thresholds are in MB: under 300 gives Worst, under 500 Low, under 900 Medium,
				// and anything else High. For example, 512 gives Medium.
				int sysMem = SystemInfo.systemMemorySize;
				if (sysMem < 300)
						return Quality.Worst;
				if (sysMem < 500)
						return Quality.Low;
				else if (sysMem < 900)
						return Quality.Medium;
				return Quality.High;
		}

		public static Quality GetGMemoryQuality ()
		{
				// Thresholds are in MB: under 128 gives Worst, 128 to 129 Low, 130 to 299 Medium,
				// and 300 or more High.
				int gSysMem = SystemInfo.graphicsMemorySize;
				if (gSysMem < 128)
						return Quality.Worst;
				if (gSysMem < 130)
						return Quality.Low;
				else if (gSysMem < 300)
						return Quality.Medium;
				return Quality.High;
		}

		public static void P ()
		{
				// Under 800 pixels wide gives Low, 800 to 999 Medium, and 1000 or more High.
				// hasInit is not set here, so a later first read of CurrentQuality still runs
				// detection and replaces this value.
				if (Screen.width < 800) {
						currentQuality = Quality.Low;
				} else if (Screen.width < 1000) {
						currentQuality = Quality.Medium; 
				} else {
						currentQuality = Quality.High; 
				}
		}
}
