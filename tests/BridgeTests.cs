using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using paycom.paynovnew;
using UnityEngine;
using Xunit;

// One class: the tests share the bridge and the stand-ins' static state, so they run one after another.
public class BridgeTests
{
	private readonly Adunion4Unity bridge;
	/// <summary>
	/// Count of AndroidCalls.list when this test began. If 20 calls were recorded before, Calls
	/// returns entries from index 20 on.
	/// </summary>
	private readonly int mark;

	private static PlayerPersistentInfo Player
	{
		get { return Game.Instance.PlayerPersistentInfo; }
	}

	/// <summary>
	/// Resets the shared statics left by earlier tests: icon, pause timer, video callback and the
	/// ad-free flag.
	/// </summary>
	public BridgeTests()
	{
		bridge = Adunion4Unity.Instance;
		bridge.HiddenVideoIcon();
		AdVedioCallBack.Instance.stopPauseTimer();
		AdVedioCallBack.Instance.SetCallback(null);
		PlayerPrefs.SetInt("IS_ADS_FREE", 0);
		// A one-second frame delivers pending answers and runs due coroutines before the mark, so
		// their calls are not counted in this test.
		PlayerLoop.Frame(1);
		mark = AndroidCalls.list.Count;
	}

	// what the scripts asked of the SDKs since the test began
	private string[] Calls()
	{
		return AndroidCalls.list.Skip(mark).ToArray();
	}

	/// <summary>
	/// Frame clears the touches at its end, so the touch is seen only in this frame's Update.
	/// </summary>
	private static void Touch(float x, float y)
	{
		Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) });
		PlayerLoop.Frame(0.1f);
	}

	// a touch at (100, 80) lies inside every icon's rectangle; the next frame brings the video's answer
	private static void Tap()
	{
		Touch(100, 80);
		PlayerLoop.Frame(0.1f);
	}

	/// <summary>
	/// The finally block restores the real console even when the action throws, for example on a
	/// failed Assert inside it.
	/// </summary>
	private static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	[Fact]
	public void Start_HandsTheActivityToBothSdksAndNamesTheCallbackObjects()
	{
		// Reads from the start of the whole list rather than Calls(), expecting the startup calls
		// as its first four entries.
		Assert.Equal(new[] { "init(activity)", "onCreate(activity)", "setHandleName(activity, AdVedioCallBack)", "setHandleName(PayCallback)" }, AndroidCalls.list.Take(4));
		Assert.Equal("AdVedioCallBack", AdVedioCallBack.Instance.name);
		Assert.Equal("PayCallback", AdPayCallback.Instance.name);
	}

	[Fact]
	public void FullScreenAds_ShowAtOnceOrAfterTheirDelay()
	{
		bridge.AndroidFullAd("3");
		bridge.ShowFullScreenAd("5");
		AdVedioCallBack.Instance.showDelayOver();
		// After 0.1 s only the immediate ad is shown; by 0.3 s the delayed ones must have come, so
		// their wait lies between the two.
		PlayerLoop.Frame(0.1f);
		Assert.Equal(new[] { "showFullAd(activity, 3)" }, Calls());
		PlayerLoop.Frame(0.2f);
		Assert.Equal(new[] { "showFullAd(activity, 3)", "showFullAd(activity, 5)", "showFullAd(activity, 12)" }, Calls());
	}

	[Fact]
	public void FullScreenAds_NoneOnceAdsAreFree()
	{
		bridge.SetAdFree();
		bridge.AndroidFullAd("3");
		bridge.ShowFullScreenAd("5");
		AdVedioCallBack.Instance.showDelayOver();
		PlayerLoop.Frame(1);
		Assert.Empty(Calls());
	}

	[Fact]
	public void PauseAd_ComesAfterFiveSecondsWithNoTouchUntilStopped()
	{
		// Worked times: the touch frame ends at 3.1 s; 4.5 s later nothing is shown; 5.5 s after
		// the touch the pause ad (type 11) must appear.
		AdVedioCallBack.Instance.stratPauseTimer();
		PlayerLoop.Frame(3);
		Touch(10, 10);
		PlayerLoop.Frame(4.5f);
		Assert.Empty(Calls());
		PlayerLoop.Frame(1);
		Assert.Equal(new[] { "showFullAd(activity, 11)" }, Calls());
		AdVedioCallBack.Instance.stratPauseTimer();
		AdVedioCallBack.Instance.stopPauseTimer();
		// Single: stopping right after a restart means no second pause ad even after six seconds.
		PlayerLoop.Frame(6);
		Assert.Single(Calls());
	}

	[Fact]
	public void Video_RunsTheActionOnceWhenTheSdkAnswersOne()
	{
		int runs = 0;
		bridge.ShowVideoAd("7");
		AdVedioCallBack.Instance.SetCallback(() => runs++);
		// This frame delivers showVideo's "1", which runs the action. The direct "1" after it must
		// not run it again, so the count stays at one.
		PlayerLoop.Frame(0.1f);
		AdVedioCallBack.Instance.handleResult("1");
		Assert.Equal(1, runs);
		Assert.Equal(new[] { "showVideo(activity, 7)" }, Calls());
	}

	[Fact]
	public void Video_AnotherCodeOrAnEmptyAnswerRunsNothing()
	{
		int runs = 0;
		AdVedioCallBack.Instance.SetCallback(() => runs++);
		AdVedioCallBack.Instance.handleResult("0");
		AdVedioCallBack.Instance.handleResult("");
		Assert.Equal(0, runs);
	}

	[Fact]
	public void VideoIcons_AreShownHiddenAndNamed()
	{
		// The default call shows doublereward_icon. A second name replaces it, while a third is
		// expected to make no SDK call and leave M4_icon2 in place.
		bridge.ShowVideoIcon();
		bridge.ShowVideoIcon("M4_icon2");
		bridge.ShowVideoIcon("other_icon");
		Assert.Equal("M4_icon2", bridge.GetImgName());
		// Added without a frame, so the touch is cleared by hand below. (100, 80) lies inside the
		// M4_icon2 rectangle 99, 77, 273, 158.
		Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(100, 80) });
		Assert.True(bridge.CheckInVideoIconArea());
		// Half-hiding sends hiddenVideoIcon but keeps the name, and the area check then answers
		// false without asking the SDK.
		bridge.HarfHideVideoIcon();
		Assert.False(bridge.CheckInVideoIconArea());
		Assert.Equal("M4_icon2", bridge.GetImgName());
		Input.touches.Clear();
		bridge.HiddenVideoIcon();
		Assert.Equal("", bridge.GetImgName());
		Assert.Equal(new[] { "showVideoIcon(doublereward_icon, 14, 70, 30, 226, 165, True)", "showVideoIcon(M4_icon2, 19, 99, 77, 273, 158, False)",
			"checkVideoIconClick(100, 80)", "hiddenVideoIcon()", "hiddenVideoIcon()" }, Calls());
	}

	[Fact]
	public void MoneyIcons_PayTheirMoneyAfterVideo18()
	{
		int money = Player.money;
		bridge.showAdd1000MoneyIcon();
		Tap();
		Assert.Equal(money + 1000, Player.money);
		bridge.showAdd2000MoneyIcon();
		Tap();
		Assert.Equal(money + 3000, Player.money);
		Assert.Equal(2, Calls().Count(c => c == "showVideo(activity, 18)"));
	}

	[Fact]
	public void ItemIcon_GivesItemsByRankSavesAndRefreshesTheShop()
	{
		Player.rank = 1;
		Player.items.Clear();
		bridge.showAddItemIcon();
		// Output captures the save and shop-refresh lines printed while the reward is granted.
		string output = Output(Tap);
		Assert.Equal(5, Player.items[E_ItemID.Weapon_FirstAidKit]);
		Assert.Contains("Game: player saved", output);
		Assert.Contains("GuiShopMenu: shop refreshed", output);
		Assert.Contains("showVideo(activity, 18)", Calls());
		Assert.Equal("showAlertDialog(You got 5 Bandages from video\nUpgrade rank and get more species of items)", Calls().Last());

		Player.rank = 4;
		Player.items.Clear();
		Tap();
		Assert.Single(Player.items);
		// At rank 4 one item kind is given, with its count fixed per kind.
		Assert.Contains(Player.items.Single(), new Dictionary<E_ItemID, int> { { E_ItemID.Weapon_FirstAidKit, 5 }, { E_ItemID.Weapon_MiniMortar, 3 }, { E_ItemID.Weapon_LaserTurret, 1 }, { E_ItemID.Weapon_Bait, 4 } });
		Assert.EndsWith("from video)", Calls().Last());
	}

	[Fact]
	public void FreeGunIcon_GivesTheM4AfterThreeVideosThenTheCrossbowAfterFive()
	{
		// With counts 3 and 5, taps 1–3 count the M4 icon down and grant the M4 on the third. Taps
		// 4–8 do the same for the crossbow, after which no icon remains.
		PlayerPrefs.SetInt("coltM4", 3);
		PlayerPrefs.SetInt("crossbow", 5);
		Player.weapons.Clear();
		bridge.showFreeGunIcon();
		List<string> shown = new List<string> { bridge.GetImgName() };
		for (int i = 0; i < 8; i++)
		{
			Tap();
			shown.Add(bridge.GetImgName());
			Assert.Equal(i >= 2, Player.weapons.ContainsKey(E_WeaponID.Weapon_M4));
			Assert.Equal(i == 7, Player.weapons.ContainsKey(E_WeaponID.Weapon_Bow));
		}
		Assert.Equal(new[] { "M4_icon3", "M4_icon2", "M4_icon1", "cross_icon5", "cross_icon4", "cross_icon3", "cross_icon2", "cross_icon1", "" }, shown);
		Assert.Equal(8, Calls().Count(c => c == "showVideo(activity, 19)"));
	}

	private void ShowFinishIcon(string icon)
	{
		// showFinshMoneyIcon is called up to 100 times until the wanted icon shows, then the icon
		// is asserted.
		for (int i = 0; i < 100 && bridge.GetImgName() != icon; i++)
			bridge.showFinshMoneyIcon();
		Assert.Equal(icon, bridge.GetImgName());
	}

	[Fact]
	public void FinishIcon_X5PaysFourTimesMoreX2OnceAndATouchOutsideX5HidesIt()
	{
		// With lastReward 100, X5 adds 400 and X2 adds 100, giving 500 in total. A touch outside
		// X5 hides it and pays nothing.
		AdVedioCallBack.Instance.lastReward = 100;
		int money = Player.money;
		ShowFinishIcon("RewardX5Icon");
		Tap();
		Assert.Equal(money + 400, Player.money);
		Assert.Equal("", bridge.GetImgName());
		ShowFinishIcon("RewardX2Icon");
		Tap();
		Assert.Equal(money + 500, Player.money);
		Assert.Equal("", bridge.GetImgName());
		Assert.Equal(2, Calls().Count(c => c == "showVideo(activity, 14)"));

		ShowFinishIcon("RewardX5Icon");
		Touch(10, 10);
		Assert.Equal("", bridge.GetImgName());
		Assert.Equal(money + 500, Player.money);
	}

	[Fact]
	public void Pay_ActionGetsPayStrOnceWhenPaid()
	{
		List<string> got = new List<string>();
		// A static flag; finally resets it so later tests get unpaid answers even if this one
		// fails.
		PayCalteRelOnline.paid = true;
		try
		{
			bridge.Pay(3, "gems");
			AdPayCallback.Instance.SetCallback(got.Add);
			// The paid answer carries "gems" back to the action. The second payment below must not
			// reach it, since the action runs once.
			PlayerLoop.Frame(0.1f);
			bridge.Pay(3, "again");
			PlayerLoop.Frame(0.1f);
		}
		finally
		{
			PayCalteRelOnline.paid = false;
		}
		Assert.Equal(new[] { "gems" }, got);
	}

	[Fact]
	public void Pay_UnpaidAnswerRunsNothing()
	{
		List<string> got = new List<string>();
		// The unpaid answer "0,4," must run nothing.
		bridge.Pay(4);
		AdPayCallback.Instance.SetCallback(got.Add);
		PlayerLoop.Frame(0.1f);
		Assert.Empty(got);
		Assert.Equal(new[] { "doCharge(4)" }, Calls());
	}

	[Fact]
	public void ExitGame_AsksTheSdkForTheExitDialog()
	{
		bridge.ExitGame();
		Assert.Equal(new[] { "showExitDialog(activity, Are you sure exit game?)" }, Calls());
	}

	[Fact]
	public void FbShare_AsksTheSdkToShare()
	{
		bridge.FbShare();
		Assert.Equal(new[] { "shareFb(activity)" }, Calls());
	}

	[Fact]
	public void Messages_GoToTheSdk()
	{
		bridge.ShowToast("hi");
		bridge.Toast("note");
		bridge.ShowVideoRewardDlg(50);
		Assert.Equal(new[] { "toast(hi)", "showAlertDialog(note)", "showAlertDialog(Congratulations! Get a double rewards, Gold: 50)" }, Calls());
	}

	[Fact]
	public void FakeServerTime_IsThePhoneClockInSecondsSince1970()
	{
		DateTimeOffset now = DateTimeOffset.Now;
		// Unix seconds plus the local UTC offset, i.e. the local clock read as UTC; with offset
		// +3600 this is one hour ahead. The range allows two seconds for the clock to tick.
		long expected = now.ToUnixTimeSeconds() + (long)now.Offset.TotalSeconds;
		Assert.InRange(bridge.getFakeServerTime(), expected, expected + 2);
	}

	[Fact]
	public void DebugHelpers_LogAndHideChildrenByName()
	{
		// GetComponentsInChildren leaves out inactive objects, so hiding "b" drops it from the
		// final list.
		GameObject root = new GameObject { name = "root" };
		new GameObject { name = "a" }.transform.parent = root.transform;
		new GameObject { name = "b" }.transform.parent = root.transform;
		string output = Output(() =>
		{
			Assert.Equal("text", bridge.dealText("text"));
			bridge.plusLog(5);
			bridge.LogGOsChildsName(root);
			bridge.LogComponetsName(root);
			bridge.HideChildeByName(root, new[] { "b" });
		});
		Assert.Contains("+++ 5\n", output);
		Assert.Contains("+++ GameObject root has childs as follow: \nroot\na\nb\n", output);
		Assert.Contains("+++ GameObject root has components as follow: \nUnityEngine.Transform\n", output);
		Assert.Contains("+++ child [b] has been deactivated", output);
		Assert.Equal(new[] { "root", "a" }, root.GetComponentsInChildren<Transform>().Select(t => t.name));
	}
}
