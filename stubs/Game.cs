// Stand-in for the game that loads these scripts: the player's money, rank, items and weapons that
// the rewards change, and the shop menu that a reward refreshes. The host sets the rank.
using System;
using System.Collections.Generic;

public enum E_ItemID
{
	Weapon_FirstAidKit,
	Weapon_MiniMortar,
	Weapon_LaserTurret,
	Weapon_Bait
}

public enum E_WeaponID
{
	Weapon_M4,
	Weapon_Bow
}

public enum E_UpgradeLevel
{
	Upgrade_1
}

public class PlayerPersistentInfo
{
	public int rank = 1;
	public int money;
	public readonly Dictionary<E_ItemID, int> items = new Dictionary<E_ItemID, int>();
	public readonly Dictionary<E_WeaponID, E_UpgradeLevel> weapons = new Dictionary<E_WeaponID, E_UpgradeLevel>();

	public void InventoryAddItem(E_ItemID id, int count)
	{
		int had;
		items.TryGetValue(id, out had);
		items[id] = had + count;
	}

	public void InventoryAddWeapon(E_WeaponID id, E_UpgradeLevel level)
	{
		weapons[id] = level;
	}

	public void Save()
	{
		Console.WriteLine("Game: player saved");
	}
}

public class Game
{
	public static readonly Game Instance = new Game();
	public readonly PlayerPersistentInfo PlayerPersistentInfo = new PlayerPersistentInfo();

	public static void AddMoneyReward(int money)
	{
		Instance.PlayerPersistentInfo.money += money;
	}
}

public class GuiShopMenu
{
	public static readonly GuiShopMenu Instance = new GuiShopMenu();

	public void videoCallbackUIRefresh()
	{
		Console.WriteLine("GuiShopMenu: shop refreshed");
	}
}
