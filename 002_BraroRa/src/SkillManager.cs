/*
 * Runs the two skill buttons: it resolves which skills occupy the left and right slots, fires them
 * on press, and animates each button's progress bar as a cooldown gauge. A full gauge fires the
 * slot's skill for free, while a partly filled one fires by spending an inventory item of the
 * matching type. After a successful fire the gauge restarts from 0 in GaugeFillStart, which also
 * counts elapsed cooldown seconds for each side. UpgradeCheck rebuilds the slot list after
 * equipment changes and carries the elapsed seconds over, swapping them when the two skills trade
 * sides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillManager : MonoSingleton<SkillManager> {
	/// <summary>
	/// Skill objects indexed by skill number. skills_copy holds optional per-number prefabs, which
	/// are instantiated when an item pays for a skill during cooldown.
	/// </summary>
	public SkillData[] skills;
	public SkillData[] skills_copy;

	/// <summary>
	/// Seconds of cooldown elapsed on each side, added only while the game state is game;
	/// UpgradeCheck uses them to restore the gauges.
	/// </summary>
	float leftSkillCool;
	float rightSkillCool;
	/// <summary>
	/// Holds 0 to 2 entries: the left skill, if any, then the right. Skill_0 reads index 0 and
	/// Skill_1 reads the last index, so with one skill equipped both read the same entry.
	/// </summary>
	List<SkillData> selectedSkills = new List<SkillData>();
	
	/// <summary>
	/// Slot overrides; -1 means use the saved slot from CharacterItem.
	/// </summary>
	public int left = -1;
	public int right = -1;

	public SkillButton Skill_Left;
	public SkillButton Skill_Right;

	/// <summary>
	/// Slot numbers seen by the last Start or UpgradeCheck, used to detect a left/right swap.
	/// </summary>
	int OldSkillNumLeft = -1;
	int OldSkillNumRight = -1;

	/// <summary>
	/// The running gauge coroutine for each side (0 left, 1 right). It is stopped before a new one
	/// starts, so a side never runs two fills.
	/// </summary>
	Coroutine[] coSkillRoutines = new Coroutine[2];	

	public GameObject test;

	void Start () 
	{
		for (int i = 0; i < skills.Length; ++i) 
		{	// 다 꺼버려ㅓㅓ
			skills[i].gameObject.SetActive (false);
		}

		if(left == -1)
		{
			// Saved slots are compared in encrypted form; an encrypted "-1" means the slot is
			// empty.
			if(CharacterItem.GetSkillLeft() != "-1".Encryption())
			{
				selectedSkills.Add(skills[int.Parse(CharacterItem.GetSkillLeft().Descryption())]);
			}
		}else
		{
			selectedSkills.Add(skills[(left)]);
		}

		if(right == -1)
		{
			if(CharacterItem.GetSkillRight() != "-1".Encryption())
			{
				selectedSkills.Add(skills[int.Parse(CharacterItem.GetSkillRight().Descryption())]);
			}
		}else
		{
			selectedSkills.Add(skills[(right)]);
		}
		
		OldSkillNumLeft = int.Parse(CharacterItem.GetSkillLeft().Descryption());
		OldSkillNumRight = int.Parse(CharacterItem.GetSkillRight().Descryption());
	}

	public void Skill_0(GameObject item)
	{
		// On tutorial stage "0" the left skill stays locked until tutorial state 13.
		if(MonoSingleton<GameDataManager>.inst.Tutorial_State < 13 && MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "0") return;

		gaugeData data = new gaugeData();
		data.pgb = item.GetComponent<UIProgressBar>();
		data.time = float.Parse(selectedSkills[0].mData.cooldown.Descryption());
		data.isLeft = true;

		Debug.Log("skill 0 item. name ? : " + item.name + "Skill Cool : " + data.time);
		
		// A full gauge fires the skill for free, and the cooldown restarts only if SkillOn reports
		// success.
		if(data.pgb.value == 1)
		{
			if(selectedSkills[0].SkillOn())
			{
				if(coSkillRoutines[0] != null)
					StopCoroutine(coSkillRoutines[0]);				
				
				data.pgb.value = 0;
				leftSkillCool = 0f;
				coSkillRoutines[0] = StartCoroutine ("GaugeFillStart", data);
			}
		}else
		{
			Debug.Log(" (Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillLeft().Descryption())) : " + (Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillLeft().Descryption()));
			// During cooldown the skill can still fire by spending one item whose type number
			// equals the slot's skill number.
			if(Cross_ItemManager.CheckItem((Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillLeft().Descryption())) > 0)
			{
				// Without a copy prefab, the slot's own skill fires, and a failed SkillOn costs
				// nothing. With a prefab, a fresh instance fires, and its result isn't checked
				// before the item is spent.
				if(skills_copy[int.Parse(CharacterItem.GetSkillLeft().Descryption())] == null)
				{
					if(!selectedSkills[0].SkillOn()) return;
				}else
				{
					GameObject temp = Instantiate(skills_copy[int.Parse(CharacterItem.GetSkillLeft().Descryption())].gameObject);
					temp.GetComponent<SkillData>().SkillOn();
				}

				Cross_ItemManager.UseItem((Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillLeft().Descryption()));

				if(coSkillRoutines[0] != null)
					StopCoroutine(coSkillRoutines[0]);
				
				data.pgb.value = 0;
				leftSkillCool = 0f;
				coSkillRoutines[0] = StartCoroutine ("GaugeFillStart", data);
			}
		}

		// Runs after either branch unless the item branch returned early, so pressing the left
		// skill moves the tutorial from 13 to 14.
		if(MonoSingleton<GameDataManager>.inst.Tutorial_State == 13)
		{
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 14;
		}
	}
	
	/// <summary>
	/// Right-slot twin of Skill_0, without the tutorial checks.
	/// </summary>
	public void Skill_1(GameObject item)
	{
		gaugeData data = new gaugeData();
	 	data.pgb = item.GetComponent<UIProgressBar>();
		data.time = float.Parse(selectedSkills[selectedSkills.Count - 1].mData.cooldown.Descryption());
		data.isLeft = false;

		Debug.Log("skill 1 item. name ? : " + item.name + "Skill Cool : " + data.time);

		if(data.pgb.value == 1)
		{
			if(selectedSkills[selectedSkills.Count - 1].SkillOn())
			{
				if(coSkillRoutines[1] != null)
					StopCoroutine(coSkillRoutines[1]);				
				
				data.pgb.value = 0;
				rightSkillCool = 0f;
				coSkillRoutines[1] = StartCoroutine ("GaugeFillStart", data);
			}
		}else
		{
			Debug.Log(" (Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillRight().Descryption())) : " + (Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillRight().Descryption()));
			if(Cross_ItemManager.CheckItem((Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillRight().Descryption())) > 0)
			{
				if(skills_copy[int.Parse(CharacterItem.GetSkillRight().Descryption())] == null)
				{
					if(!selectedSkills[selectedSkills.Count - 1].SkillOn()) return;
				}else
				{
					GameObject temp = Instantiate(skills_copy[int.Parse(CharacterItem.GetSkillRight().Descryption())].gameObject);
					temp.GetComponent<SkillData>().SkillOn();
				}

				if(coSkillRoutines[1] != null)
					StopCoroutine(coSkillRoutines[1]);
				
				Cross_ItemManager.UseItem((Cross_ItemManager.ItemType)int.Parse(CharacterItem.GetSkillRight().Descryption()));

				data.pgb.value = 0;
				rightSkillCool = 0f;
				coSkillRoutines[1] = StartCoroutine ("GaugeFillStart", data);
			}
		}
	}
	
	/// <summary>
	/// Starts the cooldown display on the child "skill", then on each frame in game state adds
	/// deltaTime / cooldown. A 10 s cooldown gains 0.1 per second of scaled time, so a higher game
	/// speed shortens it in real time, and in other states the gauge only waits. At 1 it plays the
	/// cool sound, ends the display and plays the "spawn" particles. A gauge already at 1 skips the
	/// loop and does this at once.
	/// </summary>
	IEnumerator GaugeFillStart (gaugeData data)
	{
		data.pgb.transform.Find("skill").GetComponent<Cross_DirectItemCheck>().CoolDownStart();

		while(data.pgb.value < 1)
		{
			if(MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
			{
				yield return null;
				
				data.pgb.value += Time.deltaTime / data.time;
				if(data.isLeft)
				{
					leftSkillCool += Time.deltaTime;
				}else				
				{
					rightSkillCool += Time.deltaTime;
				}
			}else
			{
				yield return null;
			}
		}

		MonoSingleton<GameDataManager>.inst.SfxSoundPlay( GameDataManager.SfxAudioClipName.COOL );
		data.pgb.transform.Find("skill").GetComponent<Cross_DirectItemCheck>().CoolDownTimeEnd();
		data.pgb.transform.Find("spawn").GetComponent<ParticleSystem>().Play();
	}

	/// <summary>
	/// Ignored in the game scenes while loading or after a win or loss.
	/// </summary>
	public void UpgradeCheck()
	{
		if( Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON") {
			if(MonoSingleton<GameDataManager>.inst.pf_Loading.activeSelf || 
			   MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose || 
			   MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win) 
			{
				return;
			}
		}
		
		selectedSkills.Clear();
		
		if(CharacterItem.GetSkillLeft() != "-1".Encryption())
		{
			Skill_Left.UpgradeCheck();
		}
		
		if(CharacterItem.GetSkillRight() != "-1".Encryption())
		{
			Skill_Right.UpgradeCheck();
		}
		
		if(left == -1)
		{
			if(CharacterItem.GetSkillLeft() != "-1".Encryption())
			{
				selectedSkills.Add(skills[int.Parse(CharacterItem.GetSkillLeft().Descryption())]);
			}
		}else
		{
			selectedSkills.Add(skills[(left)]);
		}

		if(right == -1)
		{
			if(CharacterItem.GetSkillRight() != "-1".Encryption())
			{
				selectedSkills.Add(skills[int.Parse(CharacterItem.GetSkillRight().Descryption())]);
			}
		}else
		{
			selectedSkills.Add(skills[(right)]);
		}

		float temp1 = leftSkillCool;
		float temp2 = rightSkillCool;
		int curLeft = (left == -1) ? int.Parse(CharacterItem.GetSkillLeft().Descryption()) : left;
		int curRight = (right == -1) ? int.Parse(CharacterItem.GetSkillRight().Descryption()) : right;
		
		// If the skills traded sides, their elapsed times trade too. For example, left 3 with 4 s
		// elapsed and right 5 with 1 s become left 5 and right 3. OldSkillNumRight 5 equals
		// curLeft 5, so left gets 1 s and right gets 4 s.
		if(OldSkillNumRight != -1 && OldSkillNumRight == curLeft)
		{
			leftSkillCool = temp2;
			rightSkillCool = temp1;
		}else if(OldSkillNumLeft != -1 && OldSkillNumLeft == curRight)
		{
			leftSkillCool = temp2;
			rightSkillCool = temp1;
		}else
		{
			leftSkillCool = temp1;
			rightSkillCool = temp2;
		}
		
		// Gauges are rebuilt only for occupied slots.
		if(CharacterItem.GetSkillLeft() != "-1".Encryption())
		{
			UpdateSkill_0(Skill_Left.gameObject);
		}

		if(CharacterItem.GetSkillRight() != "-1".Encryption())
		{
			UpdateSkill_1(Skill_Right.gameObject);
		}

		OldSkillNumLeft = curLeft;
		OldSkillNumRight = curRight;
	}
	
	public void UpdateSkill_0(GameObject item)
	{
		gaugeData data = new gaugeData();
		data.pgb = item.GetComponent<UIProgressBar>();
		data.time = float.Parse(selectedSkills[0].mData.cooldown.Descryption());
		
		Debug.Log("LeftSkillCool : " + leftSkillCool + " NewSkillCoil : " + data.time);
		
		// Elapsed time below the new cooldown resumes the gauge partway; for example, 4 s of a 10
		// s cooldown sets 0.4. Zero elapsed time, or a cooldown already passed, sets the gauge
		// full. leftSkillCool is kept, so the fill keeps counting from there.
		if(leftSkillCool != 0)
		{
			if(data.time - leftSkillCool > 0)
			{
				data.isLeft = true;
				data.pgb.value = (leftSkillCool / data.time);
				if(coSkillRoutines[0] != null)
					StopCoroutine(coSkillRoutines[0]);				
				coSkillRoutines[0] = StartCoroutine ("GaugeFillStart", data);
			}else
			{
				data.isLeft = true;
				data.pgb.value = 1;
				if(coSkillRoutines[0] != null)
					StopCoroutine(coSkillRoutines[0]);				
				coSkillRoutines[0] = StartCoroutine ("GaugeFillStart", data);
			}
		}else
		{
			data.isLeft = true;
			data.pgb.value = 1;
			if(coSkillRoutines[0] != null)
				StopCoroutine(coSkillRoutines[0]);				
			coSkillRoutines[0] = StartCoroutine ("GaugeFillStart", data);
		}
	}
	
	/// <summary>
	/// Right-slot twin of UpdateSkill_0, reading the last selected skill and rightSkillCool.
	/// </summary>
	public void UpdateSkill_1(GameObject item)
	{
		gaugeData data = new gaugeData();
		data.pgb = item.GetComponent<UIProgressBar>();
		data.time = float.Parse(selectedSkills[selectedSkills.Count - 1].mData.cooldown.Descryption());

		Debug.Log("RightSkillCool : " + rightSkillCool + " NewSkillCoil : " + data.time);
		
		if(rightSkillCool != 0)
		{
			if(data.time - rightSkillCool > 0) 
			{
				data.isLeft = false;
				data.pgb.value = (rightSkillCool / data.time);
				if(coSkillRoutines[1] != null)
					StopCoroutine(coSkillRoutines[1]);				
				coSkillRoutines[1] = StartCoroutine ("GaugeFillStart", data);
			}else
			{
				data.isLeft = false;
				data.pgb.value = 1;
				if(coSkillRoutines[1] != null)
					StopCoroutine(coSkillRoutines[1]);				
				coSkillRoutines[1] = StartCoroutine ("GaugeFillStart", data);
			}
		}else
		{
			data.isLeft = false;
			data.pgb.value = 1;
			if(coSkillRoutines[1] != null)
				StopCoroutine(coSkillRoutines[1]);				
			coSkillRoutines[1] = StartCoroutine ("GaugeFillStart", data);
		}
	}
	
	/// <summary>
	/// Passed by value to GaugeFillStart, but the progress bar inside is a shared reference, so the
	/// coroutine moves the button's real bar.
	/// </summary>
	public struct gaugeData
	{
		public UIProgressBar pgb;
		public float time;
		public bool isLeft;
	}
}
