/*
 * Wraps the native Android ad and payment classes through Unity's JNI bridge and keeps the state
 * of the single on-screen video icon. Instance builds the object on first use. Init finds the
 * current activity, initialises both native classes, and creates receiver GameObjects whose names
 * are passed to native code so results can reach AdVedioCallBack and AdPayCallback. Because Init
 * creates GameObjects, that first access must happen on Unity's main thread. The icon methods
 * record curIconName and isShowVideoIcon, which AdVedioCallBack reads every frame to choose the
 * video and reward. Full-screen ads are skipped once SetAdFree has stored its PlayerPrefs flag.
 */
using UnityEngine;
using System;

public class Adunion4Unity

{
	private readonly string AndroidAdClassName = "com.sdkcalterel.UnityCalteRelOnline";  //for ad
	private readonly string UnityPlayerName = "com.unity3d.player.UnityPlayer";
	private readonly string AndroidPayClassName = "paycom.paynovnew.PayCalteRelOnline";	//for pay

	private static Adunion4Unity mInstance;

	private AndroidJavaClass mAndroidAdClass;
	private AndroidJavaClass mAndroidPayClass;
	private AndroidJavaObject mActivity;

	private AndroidJavaObject mWindow;

	/// <summary>
	/// When true, ShowVideoAd skips the native call and AdVedioCallBack.SetCallback runs rewards at
	/// once.
	/// </summary>
	internal bool isDebug = false;
	internal string debugPayStr = "";
	/// <summary>
	/// The first access constructs and initialises the object; Init is never called again through
	/// this getter.
	/// </summary>
	public static Adunion4Unity Instance
	{
		get
		{
			if(mInstance == null)
			{
				mInstance = new Adunion4Unity();
				mInstance.Init();
			}			
			return mInstance;
		}
	}

	void Init()
	{
		if (null == mAndroidAdClass)
		{
			mAndroidAdClass = new AndroidJavaClass(AndroidAdClassName);
		}

		if (null == mAndroidPayClass)
		{
			mAndroidPayClass = new AndroidJavaClass(AndroidPayClassName);
		}

		//find the current activity 
		if (null == mActivity)
		{
			using (AndroidJavaClass mUnityPlayer = new AndroidJavaClass(UnityPlayerName))
			{
				// currentActivity is the activity that every later native ad and pay call
				// receives.
				mActivity = mUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			}
		}
		// Native init and onCreate are skipped when no activity was found.
		if (mAndroidAdClass != null && mActivity != null)
		{
			mAndroidAdClass.CallStatic("init", mActivity);
		}
		if (mAndroidPayClass != null && mActivity != null)
		{
			mAndroidPayClass.CallStatic("onCreate", mActivity);
		}

		if (mWindow == null && mActivity != null)
		{
			mWindow = mActivity.Call<AndroidJavaObject>("getWindow");
		}
				
		//ADD A CALLBACK GAMEOBJECT FOR AD SDK CALLBACK CALL!!!
		GameObject callback = new GameObject();
		// This name is the handle given to native code, so it must stay the name of the object
		// hosting AdVedioCallBack.
		callback.name = "AdVedioCallBack";
		SetHandleName(callback.name);
		// Unity runs Awake during AddComponent on an active object, so AdVedioCallBack.Instance is
		// set before Init returns.
		callback.AddComponent<AdVedioCallBack>();

		//ADD A CALLBACK GAMEOBJECT FOR PAY SDK CALLBACK CALL!!!
		GameObject payCallback = new GameObject();
		payCallback.name = "PayCallback";
		if(mAndroidPayClass!=null){
			mAndroidPayClass.CallStatic("setHandleName",payCallback.name);
		}		
		payCallback.AddComponent<AdPayCallback>();
	}

	void SetHandleName(string name)
	{
		mAndroidAdClass.CallStatic("setHandleName",mActivity,name);
	}

	public void ShowBanner(string position)
	{
	}

	public void CloseBanner()
	{
		Debug.Log("+++ Close banner For init");
	}

	public void FbShare()
	{
		Debug.Log("+++ Share To Fb");
		mAndroidAdClass.CallStatic("shareFb",mActivity);
	}

	public void SetAdFree()
	{
		Debug.Log("+++ Ads is free now");
		// Stored in PlayerPrefs, so it persists between sessions; only AndroidFullAd checks it, so
		// video ads still play.
		PlayerPrefs.SetInt("IS_ADS_FREE",1);
	}

	public void AndroidFullAd(string type){
		if(PlayerPrefs.GetInt("IS_ADS_FREE", 0)==1){
			Debug.Log("+++ FullAd: "+type+" is Free");
			return;
		}
		Debug.Log("+++ ShowFullScreenAd: "+type);
		mAndroidAdClass.CallStatic("showFullAd", mActivity,type);
	}

	/// <summary>
	/// Goes through AdVedioCallBack, so the actual request happens 0.2 seconds later.
	/// </summary>
	public void ShowFullScreenAd(string type)
	{
		AdVedioCallBack.Instance.showDelayFull(type);
	}

	public void ShowVideoAd(string type)
	{
		Debug.Log("+++ ad type:"+type);
		if(isDebug){   //if debug is ture, no sdk
			Debug.Log("+++ [Debug]ShowVideoAd");
			return;
		}
		Debug.Log("+++ ShowVideoAd: "+type);

		mAndroidAdClass.CallStatic("showVideo", mActivity,type);
	}

	public void ExitGame() {

		if (null != mAndroidAdClass) {
			Debug.Log ("+++ ExitGame: ");
			mAndroidAdClass.CallStatic ("showExitDialog", mActivity,"Are you sure exit game?");
		}
	}

	/// <summary>
	/// Both overloads do nothing when the pay class is missing; the string overload also keeps
	/// payStr in debugPayStr.
	/// </summary>
	public void Pay(int payid){
		if( null != mAndroidPayClass){
			Debug.Log("+++ pay id: "+payid);
			mAndroidPayClass.CallStatic ("doCharge", payid);
		}
	}
	public void Pay(int payid, string payStr){
		if( null != mAndroidPayClass){
			Debug.Log("+++ pay id: "+payid);
			debugPayStr = payStr;
			mAndroidPayClass.CallStatic ("doCharge", payid, payStr);
		}
	}
	public void ShowToast(string s){
		Debug.Log ("+++Show Tosat："+s);
		mAndroidAdClass.CallStatic("toast",s);
	}

	public long getFakeServerTime() { //获取假的服务器时间（手机时间）
		DateTime startTimeUTC = new DateTime(1970, 1, 1); // 当地时区
		// DateTime.Now is local time, so the result is offset from Unix time by the device's time
		// zone, for example 28800 more seconds at UTC+8. The integer division drops fractional
		// seconds.
		TimeSpan diff = DateTime.Now - startTimeUTC;
		long timeInSecond = diff.Ticks/TimeSpan.TicksPerSecond;
		return timeInSecond;
	}

	public void Toast(string msg)
	{
		Debug.Log ("+++ Show Toast:"+msg);
		// Calls a different native method from ShowToast, which uses "toast".
		mAndroidAdClass.CallStatic ("showAlertDialog", msg);
	}

	public void ShowVideoRewardDlg(int gold)
	{
		string tip = string.Format ("Congratulations! Get a double rewards, Gold: {0}", gold);
		Toast (tip);
	}

	/// <summary>
	/// The position argument carries the same string that IconVideoControl later passes as the
	/// video type for this icon.
	/// </summary>
	public void ShowVideoIcon(string imgName, string position, int x, int y, int w, int h, bool animation){
		Debug.Log("+++ imgName:"+imgName);
		isShowVideoIcon = true;
		curIconName = imgName;
		mAndroidAdClass.CallStatic("showVideoIcon",imgName, position, x, y, w, h, animation);
	}

	public void HiddenVideoIcon(){
		isShowVideoIcon = false;
		curIconName = "";
		mAndroidAdClass.CallStatic("hiddenVideoIcon");
	}

	/// <summary>
	/// Unlike HiddenVideoIcon, this keeps curIconName, so GetImgName still returns the last icon
	/// while taps are no longer checked.
	/// </summary>
	public void HarfHideVideoIcon()
	{
		isShowVideoIcon = false;
		mAndroidAdClass.CallStatic("hiddenVideoIcon");
	}

	public string GetImgName(){
		return curIconName;
	}

	public void ShowVideoIcon()
	{
		ShowVideoIcon("doublereward_icon", "14", 70, 30, 226, 165, true);
	}

	public void ShowVideoIcon(string imgName)
	{
		// Only free-gun icon names produce an icon; any other name is ignored.
		if(imgName.Contains("M4_icon")||imgName.Contains("cross_icon")){
			ShowVideoIcon(imgName, "19", shopIconX, shopIconY, 273, 158, false);
		}
	}

	public bool CheckInVideoIconArea(){
		if(!isShowVideoIcon)
			return false;
		// Only the first touch is tested, and only on the frame it begins; native code decides
		// whether that point hits the icon.
		if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began){
			float x = Input.GetTouch(0).position.x;
			float y = Input.GetTouch(0).position.y;
			bool flag = mAndroidAdClass.CallStatic<bool>("checkVideoIconClick", x, y);
			Debug.Log("+++ CheckInVideoIconArea : x: "+x+" y: "+y+"flag: "+flag);
			return flag;
		}
		return false;
	}

	public string dealText(string stringIn){
		// Returns the input unchanged and only logs it.
		string stringOut = stringIn;
		Debug.Log("+++ StringIn== "+stringIn+" ---StringOut== "+stringOut);
		return stringOut;
	}

	public void LogGOsChildsName(GameObject go){
		Transform[] ts = go.GetComponentsInChildren<Transform> ();
		string tip =  "+++ GameObject " +go.name+" has childs as follow: ";
		foreach (Transform t in ts) {
			tip +="\n"+ t.name;
		}
		Debug.Log (tip);
	}

	public void HideChildeByName(GameObject go, string[] names){
		// GetComponentsInChildren includes go's own Transform and skips inactive children. Every
		// visited transform is compared with all the names, and each match is deactivated.
		Transform[] ts = go.GetComponentsInChildren<Transform> ();
		string tip =  "+++ GameObject " +go.name+" has childs as follow: ";
		foreach (Transform t in ts) {
			for(int i=0;i<names.Length;i++){
				if(names[i]==t.name){
					t.gameObject.SetActive(false);
					Debug.Log("+++ child [" + t.name+ "] has been deactivated");
				}
			}
			tip +="\n"+ t.name;
		}
		Debug.Log (tip);
	}

	public void LogComponetsName(GameObject go){
		Component[] cs = go.GetComponents<Component> ();
		string tip = "+++ GameObject " + go.name +" has components as follow: ";
		foreach (Component c in cs) {
			tip += "\n" + c.GetType();
		}
		Debug.Log (tip);
	}

	public void plusLog(object obj) {
		Debug.Log ("+++ "+obj);
	}

	public static bool isShop = false;
	/// <summary>
	/// A random value from 0 to 9 set by showFinshMoneyIcon and read by
	/// AdVedioCallBack.finishCallback.
	/// </summary>
	public int rad = 0;

	public string curIconName = "";
	private bool isShowVideoIcon = false;

	#region  v2.4 setting some ui icons relevantly------20160517
	/// <summary>
	/// Shared position for the free-gun, 2000-money and item icons.
	/// </summary>
	private int shopIconX = 99;
	private int shopIconY = 77;
	#endregion
	public void showAdd1000MoneyIcon() {
		#region  v2.4 setting some ui icons relevantly
		int posix = 99;
		int posiy = 12;
		int len = 269;
		int wid = 160;
		bool isAnim = false;
		#endregion
		ShowVideoIcon("add1000MoneyIcon", "18", posix, posiy, len, wid, isAnim);
	}
	public void showAdd2000MoneyIcon() {
		#region  v2.4 setting some ui icons relevantly
		int posix = shopIconX;
		int posiy = shopIconY;
		int len = 273;
		int wid = 158;
		bool isAnim = false;
		#endregion
		ShowVideoIcon("add2000MoneyIcon", "18", posix, posiy, len, wid, isAnim);
	}
	public void showAddItemIcon(){
	#region  v2.4 setting some ui icons relevantly
		int posix = shopIconX;
		int posiy = shopIconY;
		int len = 269;
		int wid = 148;
		bool isAnim = true;
	#endregion
		ShowVideoIcon("addItemIcon", "18", posix, posiy, len, wid, isAnim);
	}
		
	public void showFreeGunIcon() {
		ShowNewFreeGunIcon();
	}
		
	public void ShowNewFreeGunIcon()
	{
		int m4 = PlayerPrefs.GetInt("coltM4", 3);
		int crossbow = PlayerPrefs.GetInt("crossbow", 5);

		// The M4 counter is checked first; for example coltM4=2 shows "M4_icon2". When both
		// counters are 0, any visible icon is hidden.
		if (m4 > 0) {
			ShowVideoIcon("M4_icon" + m4.ToString ());
		} else if (crossbow > 0) {
			ShowVideoIcon("cross_icon" + crossbow.ToString ());
		} else
			if (isShowVideoIcon) {
				HiddenVideoIcon();
			}
	}

	public void showFinshMoneyIcon() {
		int posix = 50;
		int posiy = 29;
		int len = 300; 
		int wid = 100;
		bool isAnim = true;
		// Range(0, 10) yields 0–9, so 4 of the 10 values show the X5 icon and the rest show X2.
		rad = UnityEngine.Random.Range(0, 10);
		if (rad < 4) {
			ShowVideoIcon("RewardX5Icon", "14", 50, 40, 714, 442, false);
		}else{
			ShowVideoIcon ("RewardX2Icon", "14", posix, posiy, len, wid, isAnim);
		}
			
	}

}
