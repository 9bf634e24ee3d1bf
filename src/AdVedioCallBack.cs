/*
 * Receives results from the native ad SDK and turns a successful rewarded video into an in-game
 * reward; it also schedules delayed full-screen ads and an idle-timeout ad. Adunion4Unity.Init
 * creates the GameObject that carries this component, so Awake sets the static Instance that other
 * code uses. Each frame Update checks for a tap on the displayed video icon; IconVideoControl then
 * requests a video and stores the matching reward through SetCallback, and handleResult runs that
 * reward once when the result string is "1". The pause-timer fields are set by stratPauseTimer and
 * stopPauseTimer and read every frame by Update.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

public class AdVedioCallBack : MonoBehaviour
{
	/// <summary>
	/// The reward waiting for a video result. It is cleared after it runs, so a repeated "1" result
	/// gives no second reward.
	/// </summary>
	private Action callback;

	/// <summary>
	/// Set only in Awake, so Instance is null until the GameObject carrying this component has
	/// awoken.
	/// </summary>
	private static AdVedioCallBack mInstance;

	public static AdVedioCallBack Instance
	{
		get { return mInstance; }
	}
	void Awake()
	{
		Debug.Log("+++AdVedioCallBack Awake: ");
		mInstance = this;
		// Keeps the receiver object, whose name was given to native code, alive across scene
		// loads.
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void handleResult(string result)
	{
		Debug.Log("+++AdVedioCallBack handleResult: "+result);
		
		if(!string.IsNullOrEmpty(result))
		{
			// int.Parse throws on non-numeric text. Any number other than 1 is ignored and leaves
			// the pending callback in place for a later result.
			int code = int.Parse(result);
			
			if (code == 1) {
				Debug.Log ("+++AdVedioCallBack");
				if (callback != null) {
					callback ();
					callback = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces any pending reward. In debug mode the reward runs at once, because ShowVideoAd
	/// shows nothing; callback is not cleared here, so it stays pending until handleResult clears
	/// it.
	/// </summary>
	public void SetCallback(Action action)
	{
		this.callback = action;
		if(Adunion4Unity.Instance.isDebug){
			Debug.Log("+++ [Debug]VideoAd callback");
			callback();
		}
	}

	#region Delay Start
	/// <summary>
	/// Seconds to wait before requesting a full-screen ad; both delays are 0.2.
	/// </summary>
	private float normalDelay = 0.2f;
	private float overDelay = 0.2f;
	
	public void showDelayFull(string index){
		// The coroutine is started by name, with index passed as its single argument.
		StartCoroutine("delayNomal", index);
	}
	
	public void showDelayOver(){
		StartCoroutine("delayOver");
	}

	private System.Collections.IEnumerator delayNomal(string index)
	{
		Debug.Log("+++ Ready To Show Nomal Delay");
		yield return new WaitForSeconds(normalDelay);
		Adunion4Unity.Instance.AndroidFullAd(index);
	}
	
	private System.Collections.IEnumerator delayOver()
	{
		Debug.Log("+++ Ready To Show Over Delay");
		yield return new WaitForSeconds(overDelay);
		Adunion4Unity.Instance.AndroidFullAd("12");
	}
	#endregion
	#region pause ad
	/// <summary>
	/// While running, the timer requests a full-screen ad after 5 seconds of real time with no
	/// touch.
	/// </summary>
	private bool isPause = false;
	private float timeAtPauseStart = 0;
	private const float pauseAdDelay = 5f;

	public void stratPauseTimer(){
		Debug.Log("+++ PauseAd Timer Started!");
		// realtimeSinceStartup ignores Time.timeScale, so the timer keeps counting even when the
		// game is paused with a time scale of 0.
		timeAtPauseStart = Time.realtimeSinceStartup;
		isPause = true;
	}

	public void stopPauseTimer(){
		Debug.Log("+++ PauseAd Timer Stoped!");
		isPause = false;
	}
	#endregion

	void Update()
	{
		// Fires once: isPause is cleared before the request. For example, a timer started at 10.0
		// requests the ad on the first frame after 15.0, and not again until stratPauseTimer is
		// called.
		if(isPause && (Time.realtimeSinceStartup - timeAtPauseStart) >pauseAdDelay){
			isPause = false;
			Adunion4Unity.Instance.AndroidFullAd("11");
		}
		// Any touch while the timer runs resets the start to now, so the 5 seconds count from the
		// last touch.
		if(isPause && Input.touchCount > 0){
			Debug.Log("+++ PauseAd Timer Restarted!");
			timeAtPauseStart = Time.realtimeSinceStartup;
		}
		// CheckInVideoIconArea is true only on the frame a touch begins on the icon, so one tap
		// starts at most one video request.
		if(Adunion4Unity.Instance.CheckInVideoIconArea()){
			IconVideoControl();
		}
		// A touch outside the icon dismisses only RewardX5Icon; other icons stay visible.
		if(Input.touchCount > 0 && !Adunion4Unity.Instance.CheckInVideoIconArea() && Adunion4Unity.Instance.curIconName == "RewardX5Icon")
		{
			Adunion4Unity.Instance.HiddenVideoIcon();
		}
	}


	/// <summary>
	/// Base amount that finishCallback pays, either four times or once depending on rad.
	/// </summary>
	public int lastReward = 0;
	/// <summary>
	/// Maps the current icon to a video type and a reward. The free-gun names are numbered by
	/// ShowNewFreeGunIcon, for example "M4_icon3", which is why Contains is used.
	/// </summary>
	private void IconVideoControl(){
		string curIcon = Adunion4Unity.Instance.curIconName;
		if(curIcon  == "add1000MoneyIcon"){
			Adunion4Unity.Instance.ShowVideoAd("18");
			SetCallback(add1000MoneyCallback);
		}
		if(curIcon  == "add2000MoneyIcon"){
			Adunion4Unity.Instance.ShowVideoAd("18");
			SetCallback(add2000MoneyCallback);
		}
		if(curIcon  == "addItemIcon"){
			Adunion4Unity.Instance.ShowVideoAd("18");
			SetCallback(addItemCallback);
		}
		if(curIcon.Contains("cross_icon") || curIcon.Contains("M4_icon")){
			Adunion4Unity.Instance.ShowVideoAd("19");
			SetCallback(freeGunCallback);
		}
		if(curIcon == "RewardX5Icon" || curIcon == "RewardX2Icon"){
			Adunion4Unity.Instance.ShowVideoAd("14");
			SetCallback(finishCallback);
		}
	}
	
	private void add1000MoneyCallback()
	{
		Game.AddMoneyReward (1000);
	}
	
	private void add2000MoneyCallback()
	{
		Game.AddMoneyReward (2000);
	}
	
	private void addItemCallback()
	{
        // Rank sets how many items can be drawn. Random.Range with ints excludes the maximum, so
        // rank 4 and above picks 0–3, rank 3 picks 0–2, rank 2 picks 0–1, and lower ranks always
        // get bandages plus the upgrade hint.
        int itemIndex = 0;
        string appMsg = "\nUpgrade rank and get more species of items";
        if (Game.Instance.PlayerPersistentInfo.rank >= 4)
        {
            itemIndex = UnityEngine.Random.Range(0, 4);
            appMsg = "";
        }
        else if (Game.Instance.PlayerPersistentInfo.rank == 3)
        {
            itemIndex = UnityEngine.Random.Range(0, 3);
        }
        else if (Game.Instance.PlayerPersistentInfo.rank == 2)
        {
            itemIndex = UnityEngine.Random.Range(0, 2);
        }
		switch(itemIndex)
		{
            case 0:
                Adunion4Unity.Instance.Toast("You got 5 Bandages from video" + appMsg);
                Game.Instance.PlayerPersistentInfo.InventoryAddItem(E_ItemID.Weapon_FirstAidKit, 5);
                break;
            case 1:
                Adunion4Unity.Instance.Toast("You got 3 Mini-Mortars from video" + appMsg);
                Game.Instance.PlayerPersistentInfo.InventoryAddItem(E_ItemID.Weapon_MiniMortar, 3);
                break;
            case 2:
                Adunion4Unity.Instance.Toast("You got a Laser-Turret from video" + appMsg);
                Game.Instance.PlayerPersistentInfo.InventoryAddItem(E_ItemID.Weapon_LaserTurret, 1);
                break;
            case 3:
                Adunion4Unity.Instance.Toast("You got 4 Baits from video" + appMsg);
                Game.Instance.PlayerPersistentInfo.InventoryAddItem(E_ItemID.Weapon_Bait, 4);
                break;
		}

		// Saves after the inventory change, then refreshes the shop UI; GuiShopMenu.Instance must
		// exist at this point.
		Game.Instance.PlayerPersistentInfo.Save();
		GuiShopMenu.Instance.videoCallbackUIRefresh ();
	}
	
	private void freeGunCallback()
	{
        NewFreeGunCallback();
	}

	/// <summary>
	/// Progress is kept in PlayerPrefs, defaulting to 3 videos for the M4 and then 5 for the
	/// crossbow. Each call decrements the first counter still above zero and grants that weapon
	/// when it reaches zero. For example, coltM4=1 becomes 0 and grants the M4; on the next call
	/// crossbow goes from 5 to 4. ShowNewFreeGunIcon then reads the new counts to pick the next
	/// icon.
	/// </summary>
	private void NewFreeGunCallback()
	{
		int m4 = PlayerPrefs.GetInt ("coltM4", 3);
		int crossbow = PlayerPrefs.GetInt ("crossbow", 5);
		if (m4 > 1) {
			PlayerPrefs.SetInt ("coltM4", m4 - 1);
			Adunion4Unity.Instance.Toast ("Left:" + (m4-1).ToString() + " to unlock!");
			Adunion4Unity.Instance.ShowNewFreeGunIcon ();
		} else if(m4 == 1){
			PlayerPrefs.SetInt ("coltM4", m4 - 1);
			Adunion4Unity.Instance.Toast ("Congratulations! COLT M4 Unlocked!");
			Game.Instance.PlayerPersistentInfo.InventoryAddWeapon(E_WeaponID.Weapon_M4, E_UpgradeLevel.Upgrade_1);
			Game.Instance.PlayerPersistentInfo.Save();
			GuiShopMenu.Instance.videoCallbackUIRefresh ();
			Adunion4Unity.Instance.ShowNewFreeGunIcon ();
		}else if (crossbow > 1) {
			PlayerPrefs.SetInt ("crossbow", crossbow - 1);
			Adunion4Unity.Instance.Toast ("Left:" +(crossbow-1).ToString() + " to unlock!");
			Adunion4Unity.Instance.ShowNewFreeGunIcon ();
		} else if (crossbow == 1) {
			PlayerPrefs.SetInt ("crossbow", crossbow - 1);
			Adunion4Unity.Instance.Toast ("Congratulations! CROSSBOW Unlocked!");
			Game.Instance.PlayerPersistentInfo.InventoryAddWeapon(E_WeaponID.Weapon_Bow, E_UpgradeLevel.Upgrade_1);
			Game.Instance.PlayerPersistentInfo.Save();
			GuiShopMenu.Instance.videoCallbackUIRefresh ();
			Adunion4Unity.Instance.ShowNewFreeGunIcon ();
		}
	}

	private void finishCallback()
	{
		// rad comes from showFinshMoneyIcon; values 0–3, the same ones that showed RewardX5Icon,
		// pay four times, so lastReward 500 gives 2000.
		if (Adunion4Unity.Instance.rad < 4) {
			Game.AddMoneyReward (lastReward*4);
		} else {
			Game.AddMoneyReward (lastReward);
		}
		// Hiding the icon clears curIconName, so the same icon cannot trigger another video.
		Adunion4Unity.Instance.HiddenVideoIcon ();
	}
}
