/*
 * Drives the rage skill button. The number of player deaths stored in PlayerPrefs under
 * "nDieCount" lights up to three skull sprites and fills the gauge. Once the gauge is full,
 * AngryAttack launches the rage runner. AngryAttack sets the runner's damage to a tenth of the
 * player's max HP, picks a run type from the death count, tweens the runner 45 units along x, and
 * resets the count to zero. AngryHideEvent then fades the runner out, hides it and puts it back
 * under tParent for the next use.
 */
using UnityEngine;
using System.Collections
;

public class Cross_AngrySkillBtn : MonoSingleton<Cross_AngrySkillBtn> {
	public string iDamage;
	public Transform tParent;
	private Vector3 vEndPosition;
	private Vector3 vStartPosition;
	public bool isKnockback;
	public Spine.Unity.SkeletonAnimation Spine_Angry;
	public TweenPosition tweenAngry;
	public UIProgressBar AngryGauge;
	public UIEventListener Btn_AngrySkill;
	public GameObject SkillOn;
	public UISprite[] SkelSprite;
	public UILabel Label_DieCount;
	public GameObject go_AngrySprite;
	public TweenColor AngrySprite;
	public Camera NGUICamera;
	public Cross_BirdEvent BirdEvent;

	public CharData mData = new CharData();

	void Start ()
	{
		Btn_AngrySkill.onClick = AngryAttack;
		// mData holds the player's stats at their stored level, and AngryAttack reads dataMaxHP
		// from it to set the skill damage.
		mData = CharacterStats.GetCharacterData("player".Encryption(),int.Parse(CharacterStats.GetLevel("player".Encryption()).Descryption()));
		ValueCheck ();
	}

	/// <summary>
	/// The gauge is only ever set to 0 or 1, and any death count of 1 or more fills it. For
	/// example, with a count of 5, the loop lights skulls 0 to 2, the label reads "3/3", and the
	/// loop breaks when i reaches 3. With a count of 0, the label is left as it was.
	/// </summary>
	public void ValueCheck()
	{
		int dieCount = PlayerPrefs.GetInt ("nDieCount", 0);
		if(dieCount == 0)
		{
			AngryGauge.value = dieCount;
		}
		
		for(int i = 0 ; i < SkelSprite.Length ; i++)
		{
			SkelSprite[i].spriteName = "angry_skull";
		}
		
		for(int i = 0 ; i < dieCount ; i++)
		{
			if(i > 2)
				break;
			SkelSprite[i].spriteName = "angry_skull_on";
			Label_DieCount.text = (i + 1).ToString() + "/3";
			AngryGauge.value = 1;
		}
		
		// The SkillOn indicator and any TweenScale on this object follow the gauge, so they are
		// only active while the skill can be used.
		if(AngryGauge.value < 1)
		{
			SkillOn.SetActive (false);
			if(GetComponent<TweenScale>() != null)
				GetComponent<TweenScale>().enabled = false;
		}
		else
		{
			SkillOn.SetActive(true);
			if(GetComponent<TweenScale>() != null)
				GetComponent<TweenScale>().enabled = true;
		}
	}
	
	public void AngryAttack(GameObject go)
	{
		if(AngryGauge.value < 1)
		{
			MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.LOCK_CLICK);
			return;
		}
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		// The attack only starts while the runner is inactive, so pressing again during a run does
		// nothing.
		if(!Spine_Angry.gameObject.activeSelf)
		{
			// The anchor is projected through the main camera to screen space and back through the
			// NGUI camera, so the UI sprite lines up over the anchor in the world.
			Vector3 vWorldPos = Camera.main.WorldToScreenPoint (tParent.transform.position);

			go_AngrySprite.transform.position = NGUICamera.ScreenToWorldPoint (vWorldPos);
			go_AngrySprite.gameObject.SetActive (true);

			GetComponent<AudioSource>().Play ();
			AngrySprite.ResetToBeginning();
			AngrySprite.PlayForward();
			SkillOn.SetActive (false);
			AngryGauge.value = 0;
			for(int i = 0 ; i < SkelSprite.Length ; i++)
			{
				SkelSprite[i].spriteName = "angry_skull";
			}
			tweenAngry.ResetToBeginning();
			// The local position is set while the runner is still parented to tParent, and the
			// runner is then detached so the world-space tween is not moved by tParent.
			Spine_Angry.transform.localPosition = new Vector3 (-8, -14, 0);
			Spine_Angry.transform.parent = null;
			Spine_Angry.gameObject.SetActive (true);
			// Damage is a tenth of max HP, found with integer division. For example, a max HP of
			// 250 gives "25".
			Spine_Angry.gameObject.GetComponent<Cross_AngrySkill> ().iDamage = (int.Parse(mData.dataMaxHP.Descryption()) / 10).ToString();
			int dieCount = PlayerPrefs.GetInt ("nDieCount", 0);
			// A death count of 1 picks type 1 and also launches the bird event at the anchor. A
			// count of 2 picks the freeze type, and any other count picks the double-damage
			// knockback type.
			if(dieCount == 1)
			{
				Spine_Angry.gameObject.GetComponent<Cross_AngrySkill> ().TypeNum = 1;
				BirdEvent.transform.position = tParent.transform.position.pXY (5, 5);
				BirdEvent.gameObject.SetActive (true);
				BirdEvent.AngryBirdOn();

				Spine_Angry.state.SetAnimation(0, "black-run", true);
			}
			else if(dieCount == 2)
			{
				Spine_Angry.gameObject.GetComponent<Cross_AngrySkill> ().TypeNum = 2;

				Spine_Angry.state.SetAnimation(0, "blue-run", true);
			}
			else
			{
				Spine_Angry.gameObject.GetComponent<Cross_AngrySkill> ().TypeNum = 3;


				Spine_Angry.state.SetAnimation(0, "red-run", true);
			}
			Debug.Log("  (int.Parse(mData.dataMaxHP.Descryption()) / 10).ToString(); : " + (int.Parse(mData.dataMaxHP.Descryption()) / 10).ToString());
			Spine_Angry.skeleton.a = 1f;
			vStartPosition = Spine_Angry.transform.position;
			vEndPosition = vStartPosition.pX (45);
			tweenAngry.from = vStartPosition;
			tweenAngry.to = vEndPosition;
			tweenAngry.PlayForward();
			Label_DieCount.text = "0/3";
			// The count is cleared here, so the next ValueCheck shows empty skulls until more
			// deaths are recorded.
			PlayerPrefs.SetInt ("nDieCount", 0);
			PlayerPrefs.Save ();
			StartCoroutine ("AngryHideEvent");
			if(GetComponent<TweenScale>() != null)
				GetComponent<TweenScale>().enabled = false;
		}
	}
	/// <summary>
	/// The runner waits 0.8 seconds, then 35 steps of 0.02 seconds fade its alpha from 1 down to 1
	/// - 34/34 = 0, which takes about 0.7 seconds. It is then hidden and re-attached to tParent.
	/// </summary>
	IEnumerator AngryHideEvent()
	{
		yield return new WaitForSeconds (0.8f);
		for(int i = 0 ; i < 35 ; i++)
		{
			yield return new WaitForSeconds(0.02f);
			Spine_Angry.skeleton.a = 1f - i / 34f;
		}
		Spine_Angry.gameObject.SetActive (false);
		go_AngrySprite.gameObject.SetActive (false);
		Spine_Angry.transform.parent = tParent;
	}

}
