// The host's part, as the game in Unity plays it: it starts the bridge, runs frames and taps the icons.
using System;
using UnityEngine;

public static class Program
{
	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			PlayerLoop.Frame(0.1f);
	}

	// a touch at (100, 80) lies inside each icon's rectangle; the next frame brings the video's answer
	private static void Tap()
	{
		Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(100, 80) });
		Frames(2);
	}

	public static void Main()
	{
		Adunion4Unity bridge = Adunion4Unity.Instance;
		bridge.ShowFullScreenAd("5");
		Frames(3);
		AdVedioCallBack.Instance.stratPauseTimer();
		Frames(60);

		bridge.showAdd2000MoneyIcon();
		Tap();
		bridge.showAddItemIcon();
		Tap();
		bridge.showFreeGunIcon();
		for (int i = 0; i < 3; i++)
			Tap();
		AdVedioCallBack.Instance.lastReward = 100;
		bridge.showFinshMoneyIcon();
		Tap();

		bridge.Pay(1, "gems");
		AdPayCallback.Instance.SetCallback(payStr => Console.WriteLine("Game: paid for " + payStr));
		Frames(1);
		bridge.ExitGame();

		PlayerPersistentInfo player = Game.Instance.PlayerPersistentInfo;
		Console.WriteLine("Money: " + player.money);
		Console.WriteLine("Items: " + string.Join(", ", player.items));
		Console.WriteLine("Weapons: " + string.Join(", ", player.weapons));
	}
}
