/*
 * Boots the game once. The persistent singleton applies frame-rate, sleep and touch settings and
 * can wipe PlayerPrefs. It then loads the key files and loads six data tables one after another,
 * raising LoadingComplete when every loader has reported back. It also tracks the current stage as
 * an encrypted string in PlayerPrefs, where selectStage overrides the saved value. It toggles a
 * purchase-loading overlay that blocks tk2d UI input while it is shown.
 */
using UnityEngine;
using System.Collections;
using System;
using Lion;
using System.Collections.Generic;



public class MainGameManager : MonoSingleton<MainGameManager>
{
	/// <summary>
	/// Static, so listeners can subscribe before the manager exists. It is raised at the end of
	/// LoadingStart and skipped when nobody has subscribed.
	/// </summary>
	public static System.Action LoadingComplete;
	public string clearPrize;

	public struct FrameData
	{
		public float moveSpeed;
		public float frameSpeed;

		public FrameData( float _moveSpeed, float _frameSpeed)
		{
			moveSpeed = _moveSpeed;
			frameSpeed = _frameSpeed;
		}
	}

	public GameObject pf_Loading;
	public GameObject go_CashLoading;

	/// <summary>
	/// -1 means no stage is chosen. Any other value makes GetCurrentStage, and so
	/// ClearCurrentStage, work from it instead of the saved stage.
	/// </summary>
	public int selectStage = -1;

	public FrameData Fps;
	public bool isDataRefresh;
	[HideInInspector]
	public bool isFirstLoad;

	public IEnumerator Start()
	{
		DontDestroyOnLoad(gameObject);
		
		Fps = new FrameData(1f,1f);

		Application.targetFrameRate = 60;
		Application.runInBackground = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Input.multiTouchEnabled = true;

		// This runs before any loading, so when the flag is set every saved value, including stage
		// progress, starts from defaults.
		if(isDataRefresh)
		{
			PlayerPrefs.DeleteAll();
		}

		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		yield return StartCoroutine("LoadingStart");
	}

	void RewardReceived(int _point)
	{
		Debug.Log("RewardReceived : " + _point.ToString());
		MoneyData.SetValue(_point.ToString());
	}


	IEnumerator LoadingStart()
	{
		// GetKey runs first so that StringEncoder and EncyptUtil.PasswordKey are already set when
		// the table loads start.
		yield return StartCoroutine("GetKey");
		

		bool isLoading = true;
		// Each loop waits a frame and calls LoadData again until that loader's callback clears
		// isLoading. A loader that completes inside the call ends its loop after one pass. The six
		// tables load strictly in this order.
		while(isLoading == true)
		{
			yield return null;
			CharacterStats.LoadData(() =>
			                        {
				isLoading = false;
			});
		}

		isLoading = true;
		while(isLoading == true)
		{
			yield return null;
			SkillDataStats.LoadData(() =>
			                        {
				isLoading = false;
			});
		}

		isLoading = true;
		while(isLoading == true)
		{
			yield return null;
			EnemyStats.LoadData(() =>
			                        {
				isLoading = false;
			});
		}

		isLoading = true;
		while(isLoading == true)
		{
			yield return null;
			RespawnData.LoadData(() =>
			                        {
				isLoading = false;
			});
		}

		isLoading = true;
		while(isLoading == true)
		{
			yield return null;
			WeaponData.LoadData(() =>
			                        {
				isLoading = false;
			});
		}

		isLoading = true;
		while(isLoading == true)
		{
			yield return null;
			RewardStats.LoadData(() =>
			                        {
				isLoading = false;
			});
		}

		
		if(LoadingComplete != null)
		{
			LoadingComplete();
		}

		yield break;
	}

	IEnumerator GetKey()
	{
		TextAsset txtStringKey = (TextAsset)Resources.Load("Data/stringKey");

		string[] aKeys = Base64Decode (txtStringKey.text).Split(',');

		StringEncoder.SetKey(aKeys);


		TextAsset txtKey = (TextAsset)Resources.Load("Data/key");
		EncyptUtil.PasswordKey = txtKey.text.Descryption();


		Resources.UnloadAsset(txtStringKey);
		Resources.UnloadAsset(txtKey);
		yield break;
	}

	public string GetCurrentStage()
	{
		// A chosen stage wins over saved progress. Both branches return the encrypted form, so
		// callers must decrypt it.
		if(selectStage != -1)
		{
			return selectStage.ToString().Encryption();
		}

		// A missing key falls back to an encrypted "0".
		return PlayerPrefs.GetString("stage".Encryption(), "0".Encryption());
	}

	public void ClearCurrentStage()
	{
		// Saves the stage one past the current one, stopping at 100: a current "5" saves "6", and
		// "100" saves nothing. With selectStage at 3 it saves "4", whatever was stored before.
		if(GetCurrentStage().Descryption() != "100")
		{
			PlayerPrefs.SetString("stage".Encryption(), (int.Parse (GetCurrentStage().Descryption()) + 1).ToString().Encryption());
		}
	}

	public void OnCashLoading()
	{
		// UI input is switched off while the overlay shows, so OffCashLoading must follow to
		// switch it back on.
		if(tk2dUIManager.Instance != null)
		{
			tk2dUIManager.Instance.enabled = false;
		}
		go_CashLoading.SetActive(true);
	}

	public void OffCashLoading()
	{
		go_CashLoading.SetActive(false);
		if(tk2dUIManager.Instance != null)
		{
			tk2dUIManager.Instance.enabled = true;
		}
	}

	public static string Base64Decode(string src)
	{
		// ASCII decoding turns any byte above 127 into '?', so the encoded text must be plain
		// ASCII.
		System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
		byte[] data = Convert.FromBase64String(src);
		return enc.GetString(data);
	}
	
	public static string Base64Encode(string src)
	{
		System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
		byte[] data = enc.GetBytes(src);
		return Convert.ToBase64String(data);
	}
}
