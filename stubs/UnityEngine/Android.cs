// Stand-in for the game's Android side: AndroidJavaObject and AndroidJavaClass as Platform calls
// them, and UnityHost.AndroidActivity, a plain stand-in for the game's Android activity (billing,
// ads, notifications, analytics, toasts, server time). No device runs here: billing answers
// unpaid, no ad is ready (a test may make a video or the full-screen ad ready; a shown full-screen
// ad counts as showing until it is hidden), the time left is -1 unless a test sets it, and every
// call is recorded and printed. See README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AndroidJavaObject {
		public AndroidJavaObject(string className, params object[] args) { }
		internal AndroidJavaObject() { }

		public void Call(string methodName, params object[] args) { Answer(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Answer(methodName, args); }
		public T GetStatic<T>(string fieldName) { return (T)GetStaticField(fieldName); }

		internal virtual object Answer(string methodName, object[] args) {
			throw new InvalidOperationException("No Java class runs here: " + methodName);
		}
		internal virtual object GetStaticField(string fieldName) {
			throw new InvalidOperationException("No Java class runs here: " + fieldName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		internal override object GetStaticField(string fieldName) {
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return UnityHost.Activity;
			return base.GetStaticField(fieldName);
		}
	}

	public static partial class UnityHost {
		public sealed class AndroidActivity : AndroidJavaObject {
			/// <summary>Every call as "method(arg, arg)", in order.</summary>
			public readonly List<string> Calls = new List<string>();
			/// <summary>Added to this machine's clock in the server time (a test's later day).</summary>
			public TimeSpan ServerTimeOffset;
			public bool NetworkAccess;
			/// <summary>The phone model getModel answers.</summary>
			public string Model;
			/// <summary>Only a test makes a video ready; no ad shows by itself.</summary>
			public bool VideoReady;
			/// <summary>Only a test makes the full-screen ad ready; shown, it shows until hidden.</summary>
			public bool FullScreenReady;
			public bool FullScreenShowing { get; private set; }
			/// <summary>What internalGetTimeLeft answers; the boot waits while it is not below zero.</summary>
			public long TimeLeft;
			public bool AdsFree { get; private set; }
			public bool NotificationOn { get; private set; }

			internal AndroidActivity() { Reset(); }

			internal void Reset() {
				Calls.Clear();
				ServerTimeOffset = TimeSpan.Zero;
				NetworkAccess = true;
				Model = "Stand-in Phone";
				VideoReady = false;
				FullScreenReady = false;
				FullScreenShowing = false;
				TimeLeft = -1;
				AdsFree = false;
				NotificationOn = true;
			}

			public int CountCalls(string methodName) {
				return Calls.FindAll(c => c.StartsWith(methodName + "(")).Count;
			}

			internal override object Answer(string methodName, object[] args) {
				var text = new List<string>();
				foreach (object a in args) text.Add(a is int[] days ? string.Join(" ", days) : Convert.ToString(a));
				string call = methodName + "(" + string.Join(", ", text) + ")";
				Calls.Add(call);
				Console.WriteLine("[Android] " + call);
				switch (methodName) {
				case "LcGetServerTimeWithUpdate":
				case "internalGetServerTime":
					return (DateTimeOffset.UtcNow + ServerTimeOffset).ToUnixTimeSeconds();
				case "IsUnityAdsReady": return VideoReady;
				case "internalIsFulScreenSmallReady": return FullScreenReady;
				case "internalIsFullScreenSmallShowing": return FullScreenShowing;
				case "internalShowFullScreenSmall":
				case "internalShowFullScreenExitSmall": FullScreenShowing |= FullScreenReady; return null;
				case "internalHideFullScreenSmall": FullScreenShowing = false; return null;
				case "internalIsAdsFree": return AdsFree;
				case "setAdsFree": AdsFree = (bool)args[0]; return null;
				case "internalGetTimeLeft": return TimeLeft;
				case "CheckNetworkAccess": return NetworkAccess;
				case "getModel": return Model;
				case "getPhoneMemory": return 2048L;
				case "getAPILevel": return 19;
				case "setNotificationStatus": NotificationOn = (bool)args[0]; return null;
				case "isNotificationOn": return NotificationOn;
				default: return null;
				}
			}
		}
	}
}
