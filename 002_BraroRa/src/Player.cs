/*
 * Drives the player character in a side-scrolling battle. Each frame, Update reads the keyboard
 * and the on-screen buttons, walks the character between the starting point and the enemy spawn
 * line, and runs a scripted tutorial and an auto-play mode. It then chooses a melee attack or a
 * ranged shot against the nearest tracked enemy. Damage is the character stat plus the equipped
 * gun and sword damage; these values are stored as Encryption strings and read back through
 * Descryption. Hits land from SmoothMoves triggers (FindTarget, AttackEnemy) or from the Spine
 * Start handler, which calls SpineFindTarget and delays damage with Invoke. Update, WalkingLeft,
 * WalkingRight and WalkEnd share isWalkL, isWalkR, moveState and bAutoStop, and isShotGun carries
 * a SkillShotGun request into the next shot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using TargetPro;
using UnityEngine;
using UnityEngine.UI;

public class Player : CharacterData
{
	/// <summary>
	/// Direction being walked. A walk is applied only while moveState is idle or already that
	/// direction, so the opposite direction does nothing until WalkEnd or a button press resets it
	/// to idle.
	/// </summary>
	public enum movestate
	{
		left,
		right,
		idle
	}

	public UIEventListener MoveLeft;

	public UIEventListener MoveRight;

	public Camera UICamera;

	public GameObject go_ShotEffect;

	public GameObject go_SkillShotGunEffect;

	/// <summary>
	/// Skill damage taken from SkillShotGun, still in the form passed in, and parsed through
	/// Descryption when the shotgun hit adds it to arrow damage.
	/// </summary>
	private string ShotgunDamage;

	public TargetTracker tSkillTracker;

	public BloodEffect eff_Blood;

	public GameObject go_bloodPopup;

	public Transform go_ImmortalTimer;

	public GameObject Tutorial_Move;

	public GameObject Tutorial_Summon;

	public GameObject Shot_Attack;

	/// <summary>
	/// Auto mode: stays false until the first automatic walk to the right comes within 30 units of
	/// an enemy ahead.
	/// </summary>
	private bool bFirstAttack;

	/// <summary>
	/// Auto mode: set after an arrow shot, so that Update walks left until the character is more
	/// than 5 units left of fAutoBackStep_X.
	/// </summary>
	private bool bBackStep;

	private float fAutoBackStep_X;

	/// <summary>
	/// True while an on-screen move button is held. This suspends auto-mode movement until the
	/// button is released.
	/// </summary>
	private bool bAutoStop;

	private movestate moveState = movestate.idle;

	public Transform tf_EnemyMain;

	public AudioClip[] clipSkill;

	public AudioClip clip_Dying;

	/// <summary>
	/// Scaled once in Start by character level, then added to HP every second by HpRegeneration.
	/// </summary>
	public int iHpRegenPerSecondsInitValue;

	public float fHPGrownValue;

	private AudioSource source_Skill;

	private AudioSource source_Dying;

	private bool isShotGun;

	private string currentSwordWeapon;

	public PlayerShot weapawn_Arrow;

	public TweenPosition[] Shotgun_bullet;

	public SkeletonAnimation ShotgunSpine;

	public GameObject go_ShotGun;

	/// <summary>
	/// Set to 1 on stage "0" and enables the tutorial branch of Update.
	/// </summary>
	private int nTutorial_State;

	/// <summary>
	/// Filled by EnemyObjectSetting. Match and BackstepCheck return early while it is null.
	/// </summary>
	private GameObject[] go_enemyObject;

	/// <summary>
	/// Handle of the running MoveDustShow coroutine. Walking code starts a new one only while this
	/// is null, and every stop path sets it back to null.
	/// </summary>
	private Coroutine coMoveDust;

	private bool isWalkR;

	private bool isWalkL;

	/// <summary>
	/// Reloads mData for the current level and adds the sword damage to attack damage and the gun
	/// damage to arrow damage. It then shows only the equipped Gun0N and Sword0N children (N from 1
	/// to 5) and makes them the Spine weapon animations. Example: attack 10 plus sword damage 4 is
	/// stored as "14" through Encryption.
	/// </summary>
	public void PlayerUpgradeCheck()
	{
		mData = CharacterStats.GetCharacterData(strType, int.Parse(CharacterStats.GetLevel(strType).Descryption()));
		int gunLevel = int.Parse(PlayerPrefs.GetString(CharacterItem.GetGunData(), "0".Encryption()).Descryption());
		// A missing key defaults to "0", and a negative stored level is clamped to 0 before the
		// weapon table lookup.
		if (gunLevel < 0)
		{
			gunLevel = 0;
		}
		int swordLevel = int.Parse(PlayerPrefs.GetString(CharacterItem.GetSwordData(), "0".Encryption()).Descryption());
		if (swordLevel < 0)
		{
			swordLevel = 0;
		}
		WeaponDataArr gunData = WeaponData.GetWeaponData(CharacterItem.GetGunData(), gunLevel);
		WeaponDataArr swordData = WeaponData.GetWeaponData(CharacterItem.GetSwordData(), swordLevel);
		mData.dataAttackDamage = (int.Parse(mData.dataAttackDamage.Descryption()) + int.Parse(swordData.damage.Descryption())).ToString().Encryption();
		mData.dataArrowDamage = (int.Parse(mData.dataArrowDamage.Descryption()) + int.Parse(gunData.damage.Descryption())).ToString().Encryption();
		// Without both weapon roots, only the damage update happens and the weapon visuals are
		// left unchanged.
		if (!(tSword != null) || !(tGun != null))
		{
			return;
		}
		for (int i = 0; i < 5; i++)
		{
			if (CharacterItem.CheckGunEquip(string.Format("gun0{0}", i + 1).Encryption()))
			{
				tGun.Find("Gun0" + (i + 1)).gameObject.SetActive(true);
				SpineBoneGun = tGun.Find("Gun0" + (i + 1)).GetComponent<SkeletonAnimation>();
			}
			else
			{
				tGun.Find("Gun0" + (i + 1)).gameObject.SetActive(false);
			}
			if (CharacterItem.CheckSwordEquip(string.Format("sw0{0}", i + 1).Encryption()))
			{
				tSword.Find("Sword0" + (i + 1)).gameObject.SetActive(true);
				SpineBoneSword = tSword.Find("Sword0" + (i + 1)).GetComponent<SkeletonAnimation>();
			}
			else
			{
				tSword.Find("Sword0" + (i + 1)).gameObject.SetActive(false);
			}
		}
	}

	public override void Start()
	{
		base.Start();
		// Regeneration grows geometrically with level: init * fHPGrownValue^(level-1), rounded.
		// Example: 2 * 1.1^4 = 2.93, which rounds to 3.
		iHpRegenPerSecondsInitValue = (int)Math.Round(iHpRegenPerSecondsInitValue * Math.Pow(fHPGrownValue, double.Parse(mData.dataLevel.Descryption()) - 1.0));
		// Chooses SmoothMoves queued plays when there is no Spine body, and Spine queued plays
		// otherwise.
		if (SpineBoneAnim == null)
		{
			attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
			shotNext = new QueuedPlay("Shot", "Idle", ANIMSTATE.delay);
			skillNext = new QueuedPlay("Skill", "Idle", ANIMSTATE.delay);
		}
		else
		{
			spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
			spineShotNext = new SpineQueuedPlay("Shot", "Idle", ANIMSTATE.delay);
			spineSkillNext = new SpineQueuedPlay("Skill", "Idle", ANIMSTATE.delay);
		}
		currentSwordWeapon = CharacterItem.GetSwordData().Descryption();
		boneAnim.SwapBoneTexture("Gun", "Ch", "gun01", "Ch", CharacterItem.GetGunData().Descryption());
		boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon);
		int gunLevel = int.Parse(PlayerPrefs.GetString(CharacterItem.GetGunData(), "0".Encryption()).Descryption());
		if (gunLevel < 0)
		{
			gunLevel = 0;
		}
		int swordLevel = int.Parse(PlayerPrefs.GetString(CharacterItem.GetSwordData(), "0".Encryption()).Descryption());
		if (swordLevel < 0)
		{
			swordLevel = 0;
		}
		WeaponDataArr gunData = WeaponData.GetWeaponData(CharacterItem.GetGunData(), gunLevel);
		WeaponDataArr swordData = WeaponData.GetWeaponData(CharacterItem.GetSwordData(), swordLevel);
		// Applies the same weapon bonus as PlayerUpgradeCheck to whatever mData holds after
		// base.Start.
		mData.dataAttackDamage = (int.Parse(mData.dataAttackDamage.Descryption()) + int.Parse(swordData.damage.Descryption())).ToString().Encryption();
		mData.dataArrowDamage = (int.Parse(mData.dataArrowDamage.Descryption()) + int.Parse(gunData.damage.Descryption())).ToString().Encryption();
		// The Spine start event routes "Attack" to the melee hit and the name returned by
		// FindSpineAnim("Attack2") to the shot.
		if (SpineBoneAnim != null)
		SpineBoneAnim.state.Start += delegate(TrackEntry a)
		{
			if (SpineBoneAnim.AnimationName == "Attack")
			{
				SpineFindTarget(AttackType.Attack);
			}
			else if (SpineBoneAnim.AnimationName == FindSpineAnim("Attack2"))
			{
				SpineFindTarget(AttackType.Shot);
			}
		};
		// Dust puffs start hidden, and the first puff's local position is kept as the home spot.
		// Each Complete handler reparents the puff under the body, puts it back home and hides it,
		// so MoveDustShow can reuse it.
		for (int i = 0; i < pf_Dust.Length; i++)
		{
			pf_Dust[i].gameObject.SetActive(false);
		}
		dustPosition = pf_Dust[0].transform.localPosition;
		SkeletonAnimation[] array = pf_Dust;
		foreach (SkeletonAnimation dust in array)
		{
			dust.state.Complete += delegate
			{
				dust.transform.parent = SpineBoneAnim.transform;
				dust.transform.localPosition = dustPosition;
				dust.gameObject.SetActive(false);
			};
		}
		// Stage "0" is the tutorial. It turns on the tutorial branch and sets nSetPoint to 100.
		if (MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "0")
		{
			nTutorial_State = 1;
			MonoSingleton<GameDataManager>.inst.nSetPoint = 100f;
		}
		bFirstAttack = false;
		bBackStep = false;
		fAutoBackStep_X = 0f;
		bAutoStop = false;
	}

	/// <summary>
	/// Takes a snapshot of the current children of tf_EnemyMain. Children added later are not
	/// included until this is called again.
	/// </summary>
	public void EnemyObjectSetting()
	{
		go_enemyObject = new GameObject[tf_EnemyMain.childCount];
		for (int i = 0; i < tf_EnemyMain.childCount; i++)
		{
			go_enemyObject[i] = tf_EnemyMain.GetChild(i).gameObject;
		}
	}

	/// <summary>
	/// Waits frame by frame until the tracker holds at least one target, then advances the tutorial
	/// to step 26.
	/// </summary>
	private IEnumerator Enemy_Check()
	{
		while (tTracker.targets.Count < 1)
		{
			yield return null;
		}
		MonoSingleton<GameDataManager>.inst.Tutorial_State = 26;
	}

	public override void VoiceOn()
	{
		if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
		{
			SoundPlayManager.playClip(source_Skill, clipSkill[UnityEngine.Random.Range(0, clipSkill.Length)]);
		}
	}

	/// <summary>
	/// True only below stage 20, when the first active enemy in go_enemyObject is to the right at a
	/// distance strictly between 20 and 30 (positions compared after sY(0f)). Only that first
	/// active entry decides the result. Example: an enemy 25 units ahead gives true; one 18 units
	/// ahead gives false.
	/// </summary>
	private bool Match()
	{
		if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) >= 20)
		{
			return false;
		}
		if (go_enemyObject == null)
		{
			return false;
		}
		GameObject[] array = go_enemyObject;
		foreach (GameObject gameObject in array)
		{
			if (gameObject.activeSelf)
			{
				if (Vector2.Distance(SpineBoneAnim.transform.position.sY(0f), gameObject.transform.position.sY(0f)) > 20f && Vector2.Distance(SpineBoneAnim.transform.position.sY(0f), gameObject.transform.position.sY(0f)) < 30f && SpineBoneAnim.transform.position.x < gameObject.transform.position.x)
				{
					return true;
				}
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Stops both walk flags, as if both keys had been released.
	/// </summary>
	public void AutoEnd()
	{
		isWalkR = false;
		isWalkL = false;
		WalkEnd(null);
	}

	/// <summary>
	/// Auto spacing from the first active enemy. Within 23 units ahead, it starts walking left, or
	/// stops once already walking left and the arrow is ready. Beyond 30, it walks right once the
	/// arrow is ready. In between, with the arrow ready, it stops any walk.
	/// </summary>
	private void BackstepCheck()
	{
		if (go_enemyObject == null)
		{
			return;
		}
		GameObject[] array = go_enemyObject;
		foreach (GameObject gameObject in array)
		{
			if (!gameObject.activeSelf)
			{
				continue;
			}
			// Too close: back off to the left.
			if (Vector2.Distance(SpineBoneAnim.transform.position.sY(0f), gameObject.transform.position.sY(0f)) <= 23f && SpineBoneAnim.transform.position.x < gameObject.transform.position.x)
			{
				if (moveState != movestate.left)
				{
					WalkingRight(null, isPress: false);
					WalkingLeft(null, isPress: true);
					break;
				}
				if (fArrowdelayTime > 0f)
				{
					break;
				}
				WalkingRight(null, isPress: false);
				WalkingLeft(null, isPress: false);
				WalkEnd(null);
				break;
			}
			// Too far: advance only when a shot can follow.
			if (Vector2.Distance(SpineBoneAnim.transform.position.sY(0f), gameObject.transform.position.sY(0f)) > 30f)
			{
				if (fArrowdelayTime > 0f)
				{
					break;
				}
				if (moveState != movestate.right)
				{
					WalkingLeft(null, isPress: false);
					WalkingRight(null, isPress: true);
				}
				break;
			}
			if (fArrowdelayTime > 0f)
			{
				break;
			}
			// In range and already idle, so there is no break and the loop goes on to the next
			// active enemy.
			if (moveState != movestate.idle)
			{
				WalkingRight(null, isPress: false);
				WalkingLeft(null, isPress: false);
				WalkEnd(null);
				break;
			}
		}
	}

	/// <summary>
	/// Creates the two extra audio sources on the first enable only and registers all three with
	/// volume control. It registers the SmoothMoves trigger delegates, wires the move buttons and
	/// refills HP to the maximum.
	/// </summary>
	public override void OnEnable()
	{
		tTargetable.enabled = true;
		if (source_Skill == null)
		{
			source_Skill = base.gameObject.AddComponent<AudioSource>();
		}
		if (source_Dying == null)
		{
			source_Dying = base.gameObject.AddComponent<AudioSource>();
		}
		source_Dying.loop = true;
		source_Dying.playOnAwake = false;
		VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
		VolumeManager.AddVolumeController(source_Skill, SOUNDTYPE.SOUND);
		VolumeManager.AddVolumeController(source_Dying, SOUNDTYPE.SOUND);
		respawnPosition.x = tMyTrans.position.x;
		respawnPosition.y = tMyTrans.position.y;
		respawnPosition.z = -10f;
		tMyTrans.position = respawnPosition;
		boneAnim.RegisterUserTriggerDelegate(FindTarget);
		boneAnim.RegisterColliderTriggerDelegate(AttackEnemy);
		MonoSingleton<PlayerCheck>.inst.AddUnit(tMyTrans);
		MoveLeft.GetComponent<Collider>().enabled = true;
		MoveRight.GetComponent<Collider>().enabled = true;
		MoveLeft.onPress = WalkingLeft;
		MoveRight.onPress = WalkingRight;
		iHP = mData.dataMaxHP.Descryption();
		isShotGun = false;
		ngui_pgb_HP.value = 1f;
		pgb_HP.Value = 1f;
		tSkillTracker.gameObject.SetActive(value: false);
		// The enemy respawn x is the right-hand limit for walking right.
		fDeadLine = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.respawnPosition.x;
		MonoSingleton<Cross_AngrySkillBtn>.inst.ValueCheck();
		state = ANIMSTATE.idle;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		VolumeManager.RemoveVolumeController(source_Dying, SOUNDTYPE.SOUND);
		VolumeManager.RemoveVolumeController(source_Skill, SOUNDTYPE.SOUND);
	}

	/// <summary>
	/// Waits for the length of the current clip, then plays the follow-up clip and switches to its
	/// state.
	/// </summary>
	public override IEnumerator WaitForQueued(QueuedPlay next)
	{
		float time = boneAnim[next.currentClipName].length;
		yield return new WaitForSeconds(time);
		boneAnim.Play(next.nextClipName);
		state = next.nextState;
	}

	public override void Update()
	{
		// The HP bar follows the character before the pause check, so it keeps up even while time
		// is stopped.
		pgb_HP.transform.position = base.transform.position.sY(-2.5f);
		if (Time.timeScale == 0f)
		{
			return;
		}
		// Outside game and ready states, a living player shows the win pose unless the game is
		// lost.
		if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die && MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.ready)
		{
			if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.lose)
			{
				state = ANIMSTATE.win;
			}
			return;
		}
		// In the ready state the player only stands idle.
		if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die)
		{
			state = ANIMSTATE.idle;
			return;
		}
		if (MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "0" && MonoSingleton<GameDataManager>.inst.Tutorial_State == 0 && MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
		{
			Tutorial_Move.SetActive(value: true);
		}
		// Keyboard keys set the same walk flags as the on-screen buttons, and releasing a key ends
		// the walk.
		if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			isWalkL = true;
		}
		else if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
		{
			isWalkL = false;
			WalkEnd(null);
		}
		if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			isWalkR = true;
		}
		else if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
		{
			isWalkR = false;
			WalkEnd(null);
		}
		// While the move prompt is shown, only scripted steps can move the player. At step 3 a
		// left walk runs at time scale 1.3 until local x drops below 65, then sets step 4 and
		// pauses. At step 0 a right walk past local x 82 sets step 1.
		if (nTutorial_State == 1)
		{
			if (Tutorial_Move.activeSelf)
			{
				if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 3 && MonoSingleton<GameDataManager>.inst.Tutorial_State != 10 && isWalkL)
				{
					Time.timeScale = 1.3f;
					CancelInvoke("AttackSpineEnemy");
					if (coMoveDust == null)
					{
						coMoveDust = StartCoroutine("MoveDustShow");
					}
					if (tMyTrans.position.x < MonoSingleton<GameInterface>.inst.startingPoint + 5f)
					{
						return;
					}
					if (moveState == movestate.idle || moveState == movestate.left)
					{
						moveState = movestate.left;
						tMyTrans.localScale = new Vector3(-1f, 1f, 1f);
						tMyTrans.Translate(Vector3.left * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
						state = ANIMSTATE.walk;
						if (tMyTrans.localPosition.x < 65f)
						{
							MonoSingleton<GameDataManager>.inst.Tutorial_State = 4;
							Time.timeScale = 0f;
							TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "3");
						}
					}
				}
				if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 0 && isWalkR)
				{
					Tutorial_Move.transform.Find("Sprite").gameObject.SetActive(value: false);
					CancelInvoke("AttackSpineEnemy");
					if (coMoveDust == null)
					{
						coMoveDust = StartCoroutine("MoveDustShow");
					}
					if (!(tMyTrans.position.x > fDeadLine))
					{
						if (moveState == movestate.idle || moveState == movestate.right)
						{
							moveState = movestate.right;
							tMyTrans.localScale = Vector3.one;
							tMyTrans.Translate(Vector3.right * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
							state = ANIMSTATE.walk;
							if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 0 && tMyTrans.localPosition.x > 82f)
							{
								MonoSingleton<GameDataManager>.inst.Tutorial_State = 1;
								TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "0");
							}
						}
					}
				}
				// Before step 7, nothing beyond tutorial movement runs, including combat.
				if (MonoSingleton<GameDataManager>.inst.Tutorial_State < 7)
				{
					return;
				}
			}
			// At step 16 the body and both weapons are held on Idle every frame, and nothing else
			// runs.
			if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 16)
			{
				SpineBoneAnim.state.SetAnimation(0, "Idle", loop: false);
				SpineBoneSword.state.SetAnimation(0, "Idle", loop: false);
				SpineBoneGun.state.SetAnimation(0, "Idle", loop: false);
			}
			if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 16)
			{
				return;
			}
		}
		// Dying: walking and dust stop and the character fades toward outColor. fDisAppearTime
		// grows by 0.05 per second on Spine, so the lerp factor reaches 0.1 after 2 seconds. At
		// alpha 0.01 or below, the death counters are saved and the object is disabled.
		if (_state == ANIMSTATE.die)
		{
			isWalkR = false;
			isWalkL = false;
			WalkEnd(null);
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
			diePosition.x = tMyTrans.position.x;
			diePosition.y = tMyTrans.position.y;
			tMyTrans.position = diePosition;
			if (SpineBoneAnim == null)
			{
				if (!boneAnim.isPlaying)
				{
					boneAnim.updateColors = true;
					fDisAppearTime += Time.deltaTime * 0.1f;
					boneAnim.mMeshColor = Color.Lerp(boneAnim.mMeshColor, outColor, fDisAppearTime);
					if (boneAnim.mMeshColor.a <= 0.01f)
					{
						boneAnim.updateColors = false;
						base.gameObject.SetActive(value: false);
					}
				}
			}
			else
			{
				fDisAppearTime += Time.deltaTime * 0.05f;
				SpineBoneAnim.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
				SpineBoneGun.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
				SpineBoneSword.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
				if (SpineBoneAnim.Skeleton.a <= 0.01f)
				{
					PlayerPrefs.SetInt("ContinueFail", PlayerPrefs.GetInt("ContinueFail", 0) + 1);
					// Dragon mode ends the game at once; otherwise the blood popup is shown and
					// the wave death count is raised.
					if (MonoSingleton<GameDataManager>.inst.isDragonMode)
					{
						Debug.Log("LOSE???????????????????????");
						MonoSingleton<GameInterface>.inst.PlayerDie_GameOverEvent();
					}
					else
					{
						go_bloodPopup.SetActive(value: true);
						PlayerPrefs.SetInt("WaveDie", PlayerPrefs.GetInt("WaveDie", 0) + 1);
					}
					base.gameObject.SetActive(value: false);
					PlayerPrefs.SetInt("nDieCount", PlayerPrefs.GetInt("nDieCount", 0) + 1);
					PlayerPrefs.SetInt("nMaxDieCount", PlayerPrefs.GetInt("nMaxDieCount", 0) + 1);
					PlayerPrefs.Save();
				}
			}
			return;
		}
		// The shot hint appears only when Match holds and the character faces right.
		if (Match())
		{
			if (base.transform.localScale.x > 0f)
			{
				Shot_Attack.SetActive(value: true);
			}
			else
			{
				Shot_Attack.SetActive(value: false);
			}
		}
		else
		{
			Shot_Attack.SetActive(value: false);
		}
		// Auto mode: left of local x 0, it calls AutoCheck and returns. Unless a button is held,
		// it first walks right until an active enemy is within 30 units ahead, then backsteps
		// after each shot, or else stands.
		if (MonoSingleton<_GameUIManager>.inst.isAuto)
		{
			if (tMyTrans.localPosition.x < 0f)
			{
				MonoSingleton<_GameUIManager>.inst.AutoCheck(null);
				return;
			}
			if (!bAutoStop)
			{
				if (!bFirstAttack)
				{
					WalkingRight(null, isPress: true);
					GameObject[] array = go_enemyObject;
					foreach (GameObject gameObject in array)
					{
						if (gameObject.activeSelf && Vector2.Distance(SpineBoneAnim.transform.position.sY(0f), gameObject.transform.position.sY(0f)) <= 30f && SpineBoneAnim.transform.position.x < gameObject.transform.position.x)
						{
							WalkingRight(null, isPress: false);
							WalkEnd(null);
							bFirstAttack = true;
							Debug.Log("Auto Forward stop");
							break;
						}
					}
				}
				else if (bBackStep)
				{
					WalkingLeft(null, isPress: true);
					if (fAutoBackStep_X - SpineBoneAnim.transform.position.x > 5f)
					{
						bBackStep = false;
					}
				}
				else if (!bBackStep)
				{
					WalkingLeft(null, isPress: false);
					WalkEnd(null);
				}
			}
		}
		// Walking cancels a pending delayed melee hit and starts the dust. Movement is blocked
		// during skill, death, pause, shotgun or outside play, and it stops 5 units right of
		// startingPoint.
		if (isWalkL)
		{
			CancelInvoke("AttackSpineEnemy");
			if (coMoveDust == null)
			{
				coMoveDust = StartCoroutine("MoveDustShow");
			}
			if (_state == ANIMSTATE.skill || _state == ANIMSTATE.die || Time.timeScale == 0f || isShotGun || MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
			{
				return;
			}
			if (tMyTrans.position.x < MonoSingleton<GameInterface>.inst.startingPoint + 5f)
			{
				Debug.Log("adsasdasdadada1111111");
				return;
			}
			if (moveState == movestate.idle || moveState == movestate.left)
			{
				moveState = movestate.left;
				// In auto mode the character keeps facing right while stepping back, unless a
				// button is held.
				if (!MonoSingleton<_GameUIManager>.inst.isAuto)
				{
					tMyTrans.localScale = new Vector3(-1f, 1f, 1f);
				}
				else
				{
					tMyTrans.localScale = Vector3.one;
					if (bAutoStop)
					{
						tMyTrans.localScale = new Vector3(-1f, 1f, 1f);
					}
				}
				tMyTrans.Translate(Vector3.left * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
				state = ANIMSTATE.walk;
			}
			Shot_Attack.SetActive(value: false);
		}
		if (isWalkR)
		{
			CancelInvoke("AttackSpineEnemy");
			if (coMoveDust == null)
			{
				coMoveDust = StartCoroutine("MoveDustShow");
			}
			if (_state == ANIMSTATE.skill || _state == ANIMSTATE.die || Time.timeScale == 0f || isShotGun || MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
			{
				return;
			}
			// Right walking stops at fDeadLine.
			if (tMyTrans.position.x > fDeadLine)
			{
				return;
			}
			if (moveState == movestate.idle || moveState == movestate.right)
			{
				moveState = movestate.right;
				tMyTrans.localScale = Vector3.one;
				tMyTrans.Translate(Vector3.right * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
				state = ANIMSTATE.walk;
			}
		}
		// Both cooldowns count down every frame, even while walking.
		fAttackdelayTime -= Time.deltaTime;
		fArrowdelayTime -= Time.deltaTime;
		if (_state == ANIMSTATE.walk)
		{
			return;
		}
		if (_state == ANIMSTATE.skill)
		{
			return;
		}
		// Nothing to fire while both cooldowns are still running.
		if (fAttackdelayTime > 0f && fArrowdelayTime > 0f)
		{
			return;
		}
		// Only an enemy that is not behind the character is engaged. Within 12 units, melee runs
		// if its cooldown is over; otherwise a shot runs if the arrow cooldown is over. Example:
		// an enemy 8 units ahead with fAttackdelayTime at 0.2 gives no action, even if the arrow
		// is ready.
		if (tTracker.targets.Count > 0 && _state != ANIMSTATE.attack && _state != ANIMSTATE.shot)
		{
			tAttackTarget = CheckNearEnemy();
			if (!(tAttackTarget.position.x < tMyTrans.position.x))
			{
				if (CheckNearCount())
				{
					if (!(fAttackdelayTime > 0f))
					{
						state = ANIMSTATE.attack;
						if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 10)
						{
							MonoSingleton<GameDataManager>.inst.Tutorial_State = 11;
							TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "10");
						}
					}
				}
				else if (!(fArrowdelayTime > 0f))
				{
					state = ANIMSTATE.shot;
				}
			}
		}
	}

	/// <summary>
	/// A non-null source means the on-screen button, whose press cancels the right walk, resets
	/// moveState and sets bAutoStop. The auto code passes null, so it changes only the walk flag.
	/// Outside play it only stops the dust.
	/// </summary>
	public void WalkingLeft(GameObject source, bool isPress)
	{
		if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
		{
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
		}
		else if (isPress)
		{
			if (source != null)
			{
				bAutoStop = true;
				isWalkR = false;
				moveState = movestate.idle;
				Debug.Log("Left Press AutoStop true");
			}
			isWalkL = true;
		}
		else
		{
			if (source != null)
			{
				Debug.Log("left press false");
				bAutoStop = false;
			}
			isWalkL = false;
			WalkEnd(null);
		}
	}

	/// <summary>
	/// Mirror of WalkingLeft for the right button.
	/// </summary>
	public void WalkingRight(GameObject source, bool isPress)
	{
		if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
		{
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
		}
		else if (isPress)
		{
			if (source != null)
			{
				bAutoStop = true;
				isWalkL = false;
				moveState = movestate.idle;
				Debug.Log("Right Press AutoStop true");
			}
			isWalkR = true;
		}
		else
		{
			if (source != null)
			{
				Debug.Log("right press false");
				bAutoStop = false;
			}
			isWalkR = false;
			WalkEnd(null);
		}
	}

	/// <summary>
	/// Always clears the direction and the dust. The character faces right and returns to idle only
	/// when it is not in skill, dying or shotgun state.
	/// </summary>
	private void WalkEnd(GameObject source)
	{
		moveState = movestate.idle;
		StopCoroutine("MoveDustShow");
		coMoveDust = null;
		if (_state != ANIMSTATE.skill && _state != ANIMSTATE.die && !isShotGun)
		{
			tMyTrans.localScale = Vector3.one;
			state = ANIMSTATE.idle;
		}
	}

	/// <summary>
	/// True when the target is less than 12 units away horizontally; this is melee range.
	/// </summary>
	private bool CheckNearCount()
	{
		if (Mathf.Abs(tAttackTarget.position.x - tMyTrans.position.x) < 12f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// SmoothMoves triggers by tag. A normal shot hits the target at once and restarts the arrow
	/// cooldown. A shotgun shot hits every tracked target with arrow plus shotgun damage and ends
	/// shotgun mode. AttackStart and AttackEnd swap the sword to its "_effect" texture and back.
	/// </summary>
	public override void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent)
	{
		if (userTriggerEvent.tag == "Shot")
		{
			if (!isShotGun)
			{
				SoundPlayManager.playClip(source_Effect, clip_Shot[UnityEngine.Random.Range(0, clip_Shot.Length)]);
				go_ShotEffect.SetActive(value: false);
				go_ShotEffect.SetActive(value: true);
				tAttackTarget.transform.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
				fArrowdelayTime = float.Parse(mData.dataShotdelayTime.Descryption());
			}
			else
			{
				CameraMove.CameraScaleTween();
				for (int i = 0; i < tTracker.targets.Count; i++)
				{
					tTracker.targets[i].transform.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()) + int.Parse(ShotgunDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
				}
				isShotGun = false;
			}
		}
		else if (userTriggerEvent.tag == "Attack")
		{
			SoundPlayManager.playClip(source_Effect, clip_Attack[UnityEngine.Random.Range(0, clip_Attack.Length)]);
		}
		else if (userTriggerEvent.tag == "AttackStart")
		{
			boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon + "_effect");
		}
		else if (userTriggerEvent.tag == "AttackEnd")
		{
			boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon);
		}
	}

	/// <summary>
	/// Leaving the attack state restores the normal sword texture even when AttackEnd did not fire.
	/// </summary>
	public override void ChangeAnim(ANIMSTATE pre, ANIMSTATE next)
	{
		if (pre == ANIMSTATE.attack)
		{
			boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon);
		}
	}

	/// <summary>
	/// Melee damage applies only on OnTriggerEnter with a CapsuleCollider whose transform is the
	/// current target. This prevents a swing from damaging other colliders.
	/// </summary>
	public override void AttackEnemy(SmoothMoves.ColliderTriggerEvent ColliderEvent)
	{
		if (ColliderEvent.tag == "Attack" && ColliderEvent.triggerType == SmoothMoves.ColliderTriggerEvent.TRIGGER_TYPE.OnTriggerEnter && ColliderEvent.otherCollider.GetType() == typeof(CapsuleCollider) && ColliderEvent.otherCollider.transform == tAttackTarget)
		{
			ColliderEvent.otherCollider.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
			ColliderEvent.otherCollider.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
			fAttackdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption());
		}
	}

	public bool isPossibleSkill()
	{
		if (isShotGun)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Ignored while the Spine body is not fully opaque, such as while it fades. Otherwise it turns
	/// the character to the right and moves the state through idle to shot, so the next shot
	/// becomes a shotgun blast.
	/// </summary>
	public void SkillShotGun(ref SkillDataArr data)
	{
		if (!(SpineBoneAnim.Skeleton.a < 1f))
		{
			isShotGun = true;
			tMyTrans.localScale = Vector3.one;
			state = ANIMSTATE.idle;
			state = ANIMSTATE.shot;
			Debug.Log("data.damage? : " + data.damage.Descryption());
			ShotgunDamage = data.damage;
		}
	}

	/// <summary>
	/// While the HP bar is above 0 but below 0.3, it shows the blood effect (with the heal flag
	/// when damage is 0 or less) and loops the dying sound. At 0.3 or more, the dying sound stops.
	/// A death during play disables the move buttons and sets the game to lost.
	/// </summary>
	public override void Hit(int damage)
	{
		base.Hit(damage);
		if (ngui_pgb_HP.value < 0.3f && ngui_pgb_HP.value != 0f)
		{
			eff_Blood.gameObject.SetActive(value: true);
			pgb_HP.gameObject.SetActive(value: true);
			if (damage > 0)
			{
				eff_Blood.OnEffect(ngui_pgb_HP.value, isHeal: false);
			}
			else
			{
				eff_Blood.OnEffect(ngui_pgb_HP.value, isHeal: true);
			}
			if (!source_Dying.isPlaying)
			{
				SoundPlayManager.playClip(source_Dying, clip_Dying);
			}
		}
		else if (source_Dying.isPlaying)
		{
			source_Dying.Stop();
		}
		if (_state == ANIMSTATE.die && MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
		{
			MoveLeft.GetComponent<Collider>().enabled = false;
			MoveRight.GetComponent<Collider>().enabled = false;
			MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.lose;
		}
	}

	/// <summary>
	/// Every second, adds the regeneration amount, clamps to max HP and updates the bar; it ends
	/// once the player dies. Example: 95 + 10 with a maximum of 100 gives 100 and a full bar.
	/// </summary>
	private IEnumerator HpRegeneration()
	{
		while (_state != ANIMSTATE.die)
		{
			yield return new WaitForSeconds(1f);
			int hp = int.Parse(iHP);
			int maxHp = int.Parse(mData.dataMaxHP.Descryption());
			hp += iHpRegenPerSecondsInitValue;
			if (hp > maxHp)
			{
				hp = maxHp;
			}
			iHP = hp.ToString();
			ngui_pgb_HP.value = (float)hp / maxHp;
			if (ngui_pgb_HP.value >= 0.3f && source_Dying.isPlaying)
			{
				source_Dying.Stop();
			}
		}
	}

	/// <summary>
	/// Spine shot: a normal arrow flies at the target and, in auto mode, starts a backstep from the
	/// current x. A shotgun spawns a copy of go_ShotGun. Either way, DelayShotDamage applies the
	/// damage 0.3 seconds later. Spine melee hits 0.5 seconds later through AttackSpineEnemy, which
	/// walking cancels.
	/// </summary>
	public override void SpineFindTarget(AttackType attackType)
	{
		if (attackType == AttackType.Shot)
		{
			if (!isShotGun)
			{
				SoundPlayManager.playClip(source_Effect, clip_Shot[UnityEngine.Random.Range(0, clip_Shot.Length)]);
				go_ShotEffect.SetActive(value: false);
				go_ShotEffect.SetActive(value: true);
				weapawn_Arrow.gameObject.SetActive(value: true);
				weapawn_Arrow.Shot(tAttackTarget);
				if (MonoSingleton<_GameUIManager>.inst.isAuto)
				{
					Debug.Log("backstep start");
					bBackStep = true;
					fAutoBackStep_X = SpineBoneAnim.transform.position.x;
				}
			}
			else
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(go_ShotGun);
				gameObject.SetActive(value: true);
			}
			Invoke("DelayShotDamage", 0.3f);
		}
		else if (attackType == AttackType.Attack)
		{
			SoundPlayManager.playClip(source_Effect, clip_Attack[UnityEngine.Random.Range(0, clip_Attack.Length)]);
			Invoke("AttackSpineEnemy", 0.5f);
		}
	}

	/// <summary>
	/// Reads isShotGun when it fires, not when the shot started. At tutorial step 7, a normal shot
	/// advances to step 8 and pauses the game.
	/// </summary>
	private void DelayShotDamage()
	{
		if (!isShotGun)
		{
			tAttackTarget.transform.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
			tAttackTarget.transform.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
			fArrowdelayTime = float.Parse(mData.dataShotdelayTime.Descryption());
			if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 7)
			{
				MonoSingleton<GameDataManager>.inst.Tutorial_State = 8;
				TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "7");
				Time.timeScale = 0f;
			}
		}
		else
		{
			CameraMove.CameraScaleTween();
			go_SkillShotGunEffect.SetActive(value: false);
			go_SkillShotGunEffect.SetActive(value: true);
			for (int i = 0; i < tTracker.targets.Count; i++)
			{
				tTracker.targets[i].transform.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()) + int.Parse(ShotgunDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
				tTracker.targets[i].transform.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
			}
			isShotGun = false;
		}
		Debug.Log("isShotGun ? : " + isShotGun);
	}

	/// <summary>
	/// Melee hit with knockback on the current target, then restarts the melee cooldown.
	/// </summary>
	public void AttackSpineEnemy()
	{
		tAttackTarget.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
		tAttackTarget.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
		fAttackdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption());
	}

	/// <summary>
	/// Loops until stopped. Each inactive puff is shown, detached to world space so it stays where
	/// it spawned, and played once, with a 0.2 second gap and sound only when volume is nonzero.
	/// When every puff is busy, it yields a frame and checks again.
	/// </summary>
	private IEnumerator MoveDustShow()
	{
		while (true)
		{
			SkeletonAnimation[] array = pf_Dust;
			foreach (SkeletonAnimation dust in array)
			{
				if (!dust.gameObject.activeSelf)
				{
					dust.gameObject.SetActive(value: true);
					dust.transform.parent = null;
					dust.state.SetAnimation(0, "animation", loop: false);
					if (VolumeManager.volume_SOUND != 0f)
					{
						dust.GetComponent<AudioSource>().Play();
					}
					yield return new WaitForSeconds(0.2f);
				}
			}
			yield return null;
		}
	}

	public void HideObject(GameObject go)
	{
		go.SetActive(value: false);
	}
}
