// Stand-in for the Android side, which does not run here: the Unity player, the ad SDK and the pay SDK
// (an ad service and a billing service, not rebuilt), under their Java names. Each call prints one line
// naming it with its arguments and is kept in AndroidCalls.list. A video plays to its end; a charge
// answers unpaid, unless a test sets PayCalteRelOnline.paid.
using System;
using System.Collections.Generic;
using com.unity3d.player;

public static class AndroidCalls
{
	public static readonly List<string> list = new List<string>();

	internal static void Add(string method, params object[] args)
	{
		string line = method + "(" + string.Join(", ", args) + ")";
		Console.WriteLine("Android: " + line);
		list.Add(line);
	}
}

namespace com.unity3d.player
{
	public class UnityPlayerActivity
	{
		private readonly object window = new object();

		public object getWindow()
		{
			return window;
		}

		public override string ToString()
		{
			return "activity";
		}
	}

	public class UnityPlayer
	{
		public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

		// as on the device, the message arrives in the next frame
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			UnityEngine.PlayerLoop.messages.Add(new[] { gameObjectName, methodName, message });
		}
	}
}

namespace com.sdkcalterel
{
	public class UnityCalteRelOnline
	{
		private static string handleName;
		private static int[] icon;	// x, y, w, h of the icon shown now

		public static void init(UnityPlayerActivity activity)
		{
			AndroidCalls.Add("init", activity);
		}

		public static void setHandleName(UnityPlayerActivity activity, string name)
		{
			AndroidCalls.Add("setHandleName", activity, name);
			handleName = name;
		}

		public static void shareFb(UnityPlayerActivity activity)
		{
			AndroidCalls.Add("shareFb", activity);
		}

		public static void showFullAd(UnityPlayerActivity activity, string type)
		{
			AndroidCalls.Add("showFullAd", activity, type);
		}

		public static void showVideo(UnityPlayerActivity activity, string type)
		{
			AndroidCalls.Add("showVideo", activity, type);
			UnityPlayer.UnitySendMessage(handleName, "handleResult", "1");
		}

		public static void showExitDialog(UnityPlayerActivity activity, string text)
		{
			AndroidCalls.Add("showExitDialog", activity, text);
		}

		public static void toast(string text)
		{
			AndroidCalls.Add("toast", text);
		}

		public static void showAlertDialog(string text)
		{
			AndroidCalls.Add("showAlertDialog", text);
		}

		public static void showVideoIcon(string imgName, string position, int x, int y, int w, int h, bool animation)
		{
			AndroidCalls.Add("showVideoIcon", imgName, position, x, y, w, h, animation);
			icon = new[] { x, y, w, h };
		}

		public static void hiddenVideoIcon()
		{
			AndroidCalls.Add("hiddenVideoIcon");
			icon = null;
		}

		public static bool checkVideoIconClick(float x, float y)
		{
			AndroidCalls.Add("checkVideoIconClick", x, y);
			return icon != null && x >= icon[0] && x <= icon[0] + icon[2] && y >= icon[1] && y <= icon[1] + icon[3];
		}
	}
}

namespace paycom.paynovnew
{
	public class PayCalteRelOnline
	{
		// only a test sets it: then a charge answers paid
		public static bool paid;
		private static string handleName;

		public static void onCreate(UnityPlayerActivity activity)
		{
			AndroidCalls.Add("onCreate", activity);
		}

		public static void setHandleName(string name)
		{
			AndroidCalls.Add("setHandleName", name);
			handleName = name;
		}

		public static void doCharge(int payid)
		{
			AndroidCalls.Add("doCharge", payid);
			Answer(payid, "");
		}

		public static void doCharge(int payid, string payStr)
		{
			AndroidCalls.Add("doCharge", payid, payStr);
			Answer(payid, payStr);
		}

		private static void Answer(int payid, string payStr)
		{
			UnityPlayer.UnitySendMessage(handleName, "handleResult", (paid ? "1," : "0,") + payid + "," + payStr);
		}
	}
}
