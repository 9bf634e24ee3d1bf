/*
 * Receives payment results as comma-separated strings and passes the third field of a success
 * result to one registered action; Awake publishes the single instance through Instance and keeps
 * it across scene loads.
 */
using System;
using UnityEngine;

public class AdPayCallback : MonoBehaviour
{
	private Action<string> callback;
	private static AdPayCallback mInstance;
    public static AdPayCallback Instance
	{
		get { return mInstance; }
	}
	void Awake(){
		UnityEngine.Debug.Log("+++AdPayCallback Awake: ");
		mInstance = this;
		DontDestroyOnLoad(this.gameObject);
	}	
	public void handleResult(string result){
		UnityEngine.Debug.Log("+++AdPayCallback handleResult: "+result);
		
		if(!string.IsNullOrEmpty(result)){
			string[] res  = result.Split(',');
			if(res[0].Equals("1")){		// code 1 for pay success			
				UnityEngine.Debug.Log("+++AdPayCallback payid : "+res[1]);
				UnityEngine.Debug.Log("+++AdPayCallback payStr : "+res[2]);
				if(callback!=null){
					callback(res[2]);
					// Cleared so each registered action runs at most once; later results are
					// logged only.
					callback = null;
				}
			}			
		}
	}
	public void SetCallback(Action<string> action){
		this.callback = action;
		// In debug mode the action runs at once with debugPayStr and stays registered.
		if(Adunion4Unity.Instance.isDebug){
			callback(Adunion4Unity.Instance.debugPayStr);
		}
	}
}
