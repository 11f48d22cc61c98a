// Stand-in for the Android activity around the game (AndroidJavaClass/AndroidJavaObject): each void call prints
// "activity: NAME(args)"; isUnityAndroidConnectSuccess answers true, internalGetAdFree false (unpaid),
// internalGetLeftTime the milliseconds of game time since the host started.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine("activity: " + methodName + "(" + string.Join(",", args) + ")");
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object r = null;
			if (methodName == "isUnityAndroidConnectSuccess") r = true;
			else if (methodName == "internalGetAdFree") r = false;
			else if (methodName == "internalGetLeftTime") r = (float)(Player.unscaledTime * 1000);
			else Call(methodName, args);
			return r == null ? default(T) : (T)r;
		}
	}

	public sealed class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		public T GetStatic<T>(string fieldName) where T : class { return new AndroidJavaObject() as T; }
	}
}
