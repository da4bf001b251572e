/*
 * Runs one battlefield unit. It plays either SmoothMoves bone clips or Spine skeletons (a body
 * plus optional sword, gun and effect layers). It walks the unit right until a dead line or an
 * enemy appears, attacks the nearest tracked target on a cooldown, and applies damage, healing and
 * a death fade-out. The state property is the hub: each real change starts the matching clip, and
 * for one-shot actions it starts a queued coroutine that sets a cooldown, waits out the clip and
 * then assigns the follow-up state. Awake picks equipment and an icon, OnEnable reloads stats and
 * calls Init, and Update runs movement, attacks and fading each frame.
 */
using System.Collections;
using Spine.Unity;
using TargetPro;
using UnityEngine;

public class CharacterData : MonoBehaviour
{
	/// <summary>
	/// Values read and written through the state property. The setter has no case for knockback, so
	/// entering it only stops pending queue coroutines. idle2 has a clip only on the Spine path.
	/// </summary>
	public enum ANIMSTATE
	{
		idle = 0,
		walk = 1,
		heal = 2,
		attack = 3,
		shot = 4,
		spear = 5,
		arrow = 6,
		skill = 7,
		delay = 8,
		die = 9,
		win = 10,
		knockback = 11,
		idle2 = 12
	}

	/// <summary>
	/// Holds the clip just started plus the clip and state to switch to once it ends. WaitForQueued
	/// and WaitForSpineQueued read it; this class only reads these fields, never assigns them.
	/// </summary>
	public struct QueuedPlay
	{
		public string currentClipName;

		public string nextClipName;

		public ANIMSTATE nextState;

		public QueuedPlay(string _currentClipName, string _nextClipName, ANIMSTATE _nextState)
		{
			currentClipName = _currentClipName;
			nextClipName = _nextClipName;
			nextState = _nextState;
		}
	}

	/// <summary>
	/// Same layout as QueuedPlay, consumed by SpineWaitForQueued when a Spine unit finishes a
	/// one-shot animation.
	/// </summary>
	public struct SpineQueuedPlay
	{
		public string currentClipName;

		public string nextClipName;

		public ANIMSTATE nextState;

		public SpineQueuedPlay(string _currentClipName, string _nextClipName, ANIMSTATE _nextState)
		{
			currentClipName = _currentClipName;
			nextClipName = _nextClipName;
			nextState = _nextState;
		}
	}

	/// <summary>
	/// Icon instance made in Awake for five specific strType values and shown by Update when the
	/// unit is far behind the player; stays null for every other type.
	/// </summary>
	public GameObject Unit;

	/// <summary>
	/// Replaced in both Awake and OnEnable from CharacterStats. Its data fields are strings passed
	/// through TextMeshExtension.Descryption before every parse.
	/// </summary>
	public CharData mData = new CharData();

	/// <summary>
	/// Set by CheckNearEnemy in Update. AttackEnemy only deals damage when the struck collider
	/// belongs to this transform.
	/// </summary>
	[HideInInspector]
	public Transform tAttackTarget;

	/// <summary>
	/// Death fade progress, reset to 0 on death. Update adds 0.1 per second and uses it as the lerp
	/// factor toward outColor.
	/// </summary>
	[HideInInspector]
	public float fDisAppearTime;

	/// <summary>
	/// Current HP as decimal text. Hit, PowerHit and OnDisable all call int.Parse on it, so it must
	/// always hold an integer string.
	/// </summary>
	public string iHP;

	/// <summary>
	/// Seconds left before Update may start another attack. The queued coroutines set it to the
	/// configured delay plus the clip length, and Update counts it down.
	/// </summary>
	protected float fAttackdelayTime;

	/// <summary>
	/// Set like fAttackdelayTime, but only for shot and arrow clips, from the shot delay data.
	/// </summary>
	protected float fArrowdelayTime;

	public SmoothMoves.BoneAnimation boneAnim;

	public TargetTracker tTracker;

	public GameObject go_HealEffect;

	public tk2dUIProgressBar pgb_HP;

	public UIProgressBar ngui_pgb_HP;

	public Transform tMyTrans;

	public string strType;

	public Targetable tTargetable;

	public GameObject go_HitEffect;

	public AudioClip[] clip_Attack;

	public AudioClip[] clip_Arrow;

	public AudioClip[] clip_Shot;

	public AudioClip[] clip_Die;

	public AudioClip[] clip_Hit;

	protected AudioSource source_Effect;

	/// <summary>
	/// When true, Hit and PowerHit return before touching HP.
	/// </summary>
	[HideInInspector]
	public bool isImmortal;

	/// <summary>
	/// Backing field. Writing it directly skips every clip change the state setter performs.
	/// </summary>
	[HideInInspector]
	public ANIMSTATE _state = ANIMSTATE.walk;

	/// <summary>
	/// Copy of the HP bar value after each HP change, 1 after Init.
	/// </summary>
	public float fHpPercent = 1f;

	public float fMoveSpeed = 1f;

	/// <summary>
	/// The unit walks while its x is at or below this and idles once past it. Init moves it to 0.5
	/// left of the enemy respawner.
	/// </summary>
	public float fDeadLine = -36f;

	/// <summary>
	/// x stays 60 unless changed elsewhere. Init randomizes y and z on every spawn of a bone unit.
	/// </summary>
	public Vector3 respawnPosition = new Vector3(60f, 0f, 0f);

	/// <summary>
	/// Only z is kept. Update copies the unit's x and y into it each frame while dying, which pins
	/// a dying unit at z 30.
	/// </summary>
	public Vector3 diePosition = new Vector3(0f, 0f, 30f);

	/// <summary>
	/// Fully transparent white, the colour the death fade lerps toward.
	/// </summary>
	public Color outColor = new Color(1f, 1f, 1f, 0f);

	/// <summary>
	/// When null, every method takes the SmoothMoves boneAnim path instead of the Spine path.
	/// </summary>
	public Spine.Unity.SkeletonAnimation SpineBoneAnim;

	public Transform tSword;

	public Spine.Unity.SkeletonAnimation SpineBoneSword;

	public Transform tGun;

	public Spine.Unity.SkeletonAnimation SpineBoneGun;

	public Spine.Unity.SkeletonAnimation SpineBoneEff;

	public Spine.Unity.SkeletonAnimation[] pf_Dust;

	public Vector3 dustPosition;

	public tk2dTextMesh[] txt_Damage;

	private int nDamageCount;

	/// <summary>
	/// Ring index into txt_Damage advanced by DamageRemove, wrapping from 9 back to 0.
	/// </summary>
	private int nDamageRemoveCount;

	public QueuedPlay attackNext;

	public QueuedPlay skillNext;

	public QueuedPlay spearNext;

	public QueuedPlay arrowNext;

	public QueuedPlay healNext;

	public QueuedPlay shotNext;

	public SpineQueuedPlay spineAttackNext;

	public SpineQueuedPlay spineSkillNext;

	public SpineQueuedPlay spineSpearNext;

	public SpineQueuedPlay spineArrowNext;

	public SpineQueuedPlay spineHealNext;

	public SpineQueuedPlay spineShotNext;

	/// <summary>
	/// Handle of the running MoveDustShow. Null means none is running; every
	/// StopCoroutine("MoveDustShow") is paired with clearing it so Walk can start a fresh one.
	/// </summary>
	public Coroutine coMoveDust;

	public ANIMSTATE state
	{
		get
		{
			return _state;
		}
		set
		{
			// Only a real change does anything. Update assigns idle or walk every frame, and
			// without this check the clip would restart each frame.
			if (_state != value)
			{
				// Called before _state is overwritten, so an override sees both the old and the
				// new state.
				ChangeAnim(_state, value);
				_state = value;
				// A queue coroutine from the previous action would otherwise later assign its
				// follow-up state over the new one. Both are started by name, so stopping by name
				// ends them.
				StopCoroutine("WaitForQueued");
				StopCoroutine("SpineWaitForQueued");
				if (SpineBoneAnim == null)
				{
					switch (_state)
					{
					case ANIMSTATE.idle:
						boneAnim.Play("Idle");
						break;
					case ANIMSTATE.walk:
						boneAnim.Play("Walk");
						break;
					case ANIMSTATE.attack:
						boneAnim.Play("Attack");
						// attackNext is copied into the coroutine at start, so later edits to the
						// field do not affect a queue already running.
						StartCoroutine("WaitForQueued", attackNext);
						break;
					case ANIMSTATE.shot:
						boneAnim.Play("Shot");
						StartCoroutine("WaitForQueued", shotNext);
						break;
					case ANIMSTATE.skill:
						VoiceOn();
						boneAnim.Play("Skill");
						StartCoroutine("WaitForQueued", skillNext);
						break;
					case ANIMSTATE.heal:
						boneAnim.Play("Heal");
						StartCoroutine("WaitForQueued", healNext);
						break;
					case ANIMSTATE.spear:
						boneAnim.Play("Spear");
						StartCoroutine("WaitForQueued", spearNext);
						break;
					case ANIMSTATE.arrow:
						boneAnim.Play("Arrow");
						StartCoroutine("WaitForQueued", arrowNext);
						break;
					case ANIMSTATE.die:
						// The dying unit leaves PlayerCheck here. OnDisable therefore skips
						// DeleteUnit when HP is already 0 or less.
						MonoSingleton<PlayerCheck>.inst.DeleteUnit(tMyTrans);
						boneAnim.Play("Die");
						break;
					case ANIMSTATE.delay:
						boneAnim.Play("Idle");
						break;
					case ANIMSTATE.win:
						boneAnim.Play("Win");
						break;
					}
				}
				else
				{
					switch (_state)
					{
					case ANIMSTATE.idle:
						// Only the idle case guards against a null Spine state, so idle is the one
						// state safe to set before the skeletons initialise.
						if (SpineBoneAnim != null && SpineBoneAnim.state != null)
						{
							SpineBoneAnim.state.SetAnimation(0, "Idle", true);
						}
						if (SpineBoneSword != null && SpineBoneSword.state != null)
						{
							SpineBoneSword.state.SetAnimation(0, "Idle", true);
						}
						if (SpineBoneGun != null && SpineBoneGun.state != null)
						{
							SpineBoneGun.state.SetAnimation(0, "Idle", true);
						}
						break;
					case ANIMSTATE.idle2:
						if (SpineBoneAnim != null)
						{
							SpineBoneAnim.state.SetAnimation(0, "Idle2", true);
						}
						break;
					case ANIMSTATE.walk:
						SpineBoneAnim.state.SetAnimation(0, "Walk", true);
						if (SpineBoneSword != null)
						{
							SpineBoneSword.state.SetAnimation(0, "Walk", true);
						}
						if (SpineBoneGun != null)
						{
							SpineBoneGun.state.SetAnimation(0, "Walk", true);
						}
						break;
					case ANIMSTATE.attack:
						SpineBoneAnim.state.SetAnimation(0, "Attack", false);
						if (SpineBoneSword != null)
						{
							SpineBoneSword.state.SetAnimation(0, "Attack", false);
						}
						if (SpineBoneGun != null)
						{
							SpineBoneGun.state.SetAnimation(0, "Attack", false);
						}
						StartCoroutine("SpineWaitForQueued", spineAttackNext);
						break;
					case ANIMSTATE.shot:
						// Only the body name goes through FindSpineAnim; the sword and gun layers
						// get the literal name.
						SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Attack2"), false);
						if (SpineBoneSword != null)
						{
							SpineBoneSword.state.SetAnimation(0, "Attack2", false);
						}
						if (SpineBoneGun != null)
						{
							SpineBoneGun.state.SetAnimation(0, "Attack2", false);
						}
						StartCoroutine("SpineWaitForQueued", spineShotNext);
						break;
					case ANIMSTATE.skill:
						SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("skill"), false);
						if (SpineBoneSword != null)
						{
							SpineBoneSword.state.SetAnimation(0, "skill", false);
						}
						if (SpineBoneGun != null)
						{
							SpineBoneGun.state.SetAnimation(0, "skill", false);
						}
						if (SpineBoneEff != null)
						{
							// The effect layer is shown only for the skill. Start's Complete
							// handler hides it again when an animation completes.
							SpineBoneEff.gameObject.SetActive(true);
							SpineBoneEff.state.SetAnimation(0, FindSpineAnim("skill"), false);
						}
						StartCoroutine("SpineWaitForQueued", spineSkillNext);
						break;
					case ANIMSTATE.heal:
						// This one strType plays its Attack animation for heal and leaves the
						// sword and gun layers unchanged.
						if (strType == " 9.Qqn")
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Attack"), false);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Poisoned"), false);
							if (SpineBoneSword != null)
							{
								SpineBoneSword.state.SetAnimation(0, FindSpineAnim("Get Poisoned"), false);
							}
							if (SpineBoneGun != null)
							{
								SpineBoneGun.state.SetAnimation(0, FindSpineAnim("Get Poisoned"), false);
							}
						}
						StartCoroutine("SpineWaitForQueued", spineHealNext);
						break;
					case ANIMSTATE.spear:
						SpineBoneAnim.state.SetAnimation(0, "Attack", false);
						if (SpineBoneSword != null)
						{
							SpineBoneSword.state.SetAnimation(0, "Attack", false);
						}
						if (SpineBoneGun != null)
						{
							SpineBoneGun.state.SetAnimation(0, "Attack", false);
						}
						StartCoroutine("SpineWaitForQueued", spineSpearNext);
						break;
					case ANIMSTATE.arrow:
						SpineBoneAnim.state.SetAnimation(0, "Attack", false);
						if (SpineBoneSword != null)
						{
							SpineBoneSword.state.SetAnimation(0, "Attack", false);
						}
						if (SpineBoneGun != null)
						{
							SpineBoneGun.state.SetAnimation(0, "Attack", false);
						}
						StartCoroutine("SpineWaitForQueued", spineArrowNext);
						break;
					case ANIMSTATE.die:
						MonoSingleton<PlayerCheck>.inst.DeleteUnit(tMyTrans);
						SpineBoneAnim.state.SetAnimation(0, "Death", false);
						if (SpineBoneSword != null)
						{
							SpineBoneSword.state.SetAnimation(0, "Death", false);
						}
						if (SpineBoneGun != null)
						{
							SpineBoneGun.state.SetAnimation(0, "Death", false);
						}
						break;
					case ANIMSTATE.delay:
						SpineBoneAnim.state.SetAnimation(0, "Idle", true);
						if (SpineBoneSword != null)
						{
							SpineBoneSword.state.SetAnimation(0, "Idle", true);
						}
						if (SpineBoneGun != null)
						{
							SpineBoneGun.state.SetAnimation(0, "Idle", true);
						}
						break;
					case ANIMSTATE.win:
						// Without a victory animation on the body skeleton, every layer keeps its
						// current animation.
						if (SpineBoneAnim.skeleton.data.FindAnimation("victory") != null)
						{
							SpineBoneAnim.state.SetAnimation(0, "victory", true);
							if (SpineBoneSword != null)
							{
								SpineBoneSword.state.SetAnimation(0, "victory", true);
							}
							if (SpineBoneGun != null)
							{
								SpineBoneGun.state.SetAnimation(0, "victory", true);
							}
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows a bone unit again and fades its mesh in through OnColor. For Spine units OnColor only
	/// waits a frame.
	/// </summary>
	public virtual void OnRender()
	{
		if (SpineBoneAnim == null)
		{
			boneAnim.enabled = true;
			boneAnim.GetComponent<Animation>().enabled = true;
			boneAnim.GetComponent<Renderer>().enabled = true;
		}
		else
		{
		}
		StartCoroutine("OnColor");
	}

	public virtual void ChangeAnim(ANIMSTATE pre, ANIMSTATE next)
	{
	}

	/// <summary>
	/// Sets the mesh to white with colour updates on, then polls each frame until alpha is exactly
	/// 1 before turning updates off again.
	/// </summary>
	private IEnumerator OnColor()
	{
		if (SpineBoneAnim == null)
		{
			boneAnim.updateColors = true;
			boneAnim.SetMeshColor(Color.white);
			yield return null;
			while (boneAnim.mMeshColor.a != 1f)
			{
				yield return null;
			}
			boneAnim.updateColors = false;
		}
		else
		{
			yield return null;
		}
	}

	/// <summary>
	/// Touches boneAnim without a null check, so it is only usable on bone units.
	/// </summary>
	public virtual void OffRender()
	{
		boneAnim.enabled = false;
		boneAnim.GetComponent<Animation>().enabled = false;
		boneAnim.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Uses the bone clip's length. Example: a decoded attack delay of 1.5 and a clip length of 0.5
	/// give fAttackdelayTime 2.0. Update counts that down from the clip start, so the cooldown
	/// covers the clip plus 1.5 s. After the wait it plays nextClipName and assigns nextState; the
	/// setter does nothing if that state equals the current one.
	/// </summary>
	public virtual IEnumerator WaitForQueued(QueuedPlay next)
	{
		float time = boneAnim[next.currentClipName].length;
		if (next.currentClipName == "Attack" || next.currentClipName == "Spear" || next.currentClipName == "Heal")
		{
			fAttackdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataAttackdelayTime)) + time;
		}
		else if (next.currentClipName == "Shot" || next.currentClipName == "Arrow")
		{
			fArrowdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataShotdelayTime)) + time;
		}
		yield return new WaitForSeconds(time);
		boneAnim.Play(next.nextClipName);
		state = next.nextState;
	}

	public virtual IEnumerator SpineWaitForQueued(SpineQueuedPlay next)
	{
		// Measures the animation currently set on the body skeleton, AnimationName, not
		// next.currentClipName.
		float time = SpineBoneAnim.skeleton.data.FindAnimation(SpineBoneAnim.AnimationName).duration;
		if (next.currentClipName == "Attack" || next.currentClipName == "Spear" || next.currentClipName == "Heal")
		{
			fAttackdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataAttackdelayTime)) + time;
		}
		else if (next.currentClipName == "Shot" || next.currentClipName == "Arrow" || next.currentClipName == FindSpineAnim("Get Freez"))
		{
			fArrowdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataShotdelayTime)) + time;
		}
		yield return new WaitForSeconds(time);
		// The follow-up clip loops on the body and on any sword and gun layers.
		SpineBoneAnim.state.SetAnimation(0, next.nextClipName, true);
		if (SpineBoneSword != null)
		{
			SpineBoneSword.state.SetAnimation(0, next.nextClipName, true);
		}
		if (SpineBoneGun != null)
		{
			SpineBoneGun.state.SetAnimation(0, next.nextClipName, true);
		}
		state = next.nextState;
	}

	/// <summary>
	/// Runs once per object. It creates the effect AudioSource, activates the equipped weapon
	/// children, loads stats and creates the icon.
	/// </summary>
	public virtual void Awake()
	{
		if (tMyTrans == null)
		{
			tMyTrans = base.transform;
		}
		if (source_Effect == null)
		{
			source_Effect = base.gameObject.AddComponent<AudioSource>();
			source_Effect.loop = false;
			source_Effect.playOnAwake = false;
		}
		if (tSword != null && tGun != null)
		{
			// Checks Gun01 to Gun05 and Sword01 to Sword05 by index. Each equipped child is
			// activated and becomes the Spine layer, so if several are equipped the highest index
			// wins. All ten children must exist or Find returns null.
			for (int i = 0; i < 5; i++)
			{
				if (CharacterItem.CheckGunEquip(TextMeshExtension.Encryption(string.Format("gun0{0}", i + 1))))
				{
					tGun.Find("Gun0" + (i + 1)).gameObject.SetActive(true);
					SpineBoneGun = tGun.Find("Gun0" + (i + 1)).GetComponent<Spine.Unity.SkeletonAnimation>();
				}
				else
				{
					tGun.Find("Gun0" + (i + 1)).gameObject.SetActive(false);
				}
				if (CharacterItem.CheckSwordEquip(TextMeshExtension.Encryption(string.Format("sw0{0}", i + 1))))
				{
					tSword.Find("Sword0" + (i + 1)).gameObject.SetActive(true);
					SpineBoneSword = tSword.Find("Sword0" + (i + 1)).GetComponent<Spine.Unity.SkeletonAnimation>();
				}
				else
				{
					tSword.Find("Sword0" + (i + 1)).gameObject.SetActive(false);
				}
			}
		}
		// The level is read as text through Descryption and parsed as an int before the stats are
		// looked up.
		mData = CharacterStats.GetCharacterData(strType, int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(strType))));
		if (strType == ",?.")
		{
			Unit = Object.Instantiate(MonoSingleton<GameInterface>.inst.UnitIcon[0]);
		}
		else if (strType == "%,7Iu")
		{
			Unit = Object.Instantiate(MonoSingleton<GameInterface>.inst.UnitIcon[1]);
		}
		else if (strType == ")'2Iiv")
		{
			Unit = Object.Instantiate(MonoSingleton<GameInterface>.inst.UnitIcon[2]);
		}
		else if (strType == " 9.Qqn")
		{
			Unit = Object.Instantiate(MonoSingleton<GameInterface>.inst.UnitIcon[3]);
		}
		else if (strType == ". 7Jdl1")
		{
			Unit = Object.Instantiate(MonoSingleton<GameInterface>.inst.UnitIcon[4]);
		}
		else
		{
			Unit = null;
		}
		if (Unit != null)
		{
			// Each icon shares the parent of UnitIcon[0] and gets unit scale after reparenting.
			Unit.transform.parent = MonoSingleton<GameInterface>.inst.UnitIcon[0].transform.parent;
			Unit.transform.localScale = Vector3.one;
		}
	}

	public virtual void Start()
	{
		if (boneAnim != null)
		{
			// Start runs once per object, so each clip's fps is scaled by frameSpeed once and not
			// again on re-enable.
			int clipCount = boneAnim.GetClipCount();
			for (int i = 0; i < clipCount; i++)
			{
				boneAnim[i].fps *= MonoSingleton<GameDataManager>.inst.Fps.frameSpeed;
			}
		}
		if (SpineBoneEff != null)
		{
			SpineBoneEff.state.Complete += delegate
			{
				SpineBoneEff.gameObject.SetActive(false);
			};
		}
	}

	public virtual void VoiceOn()
	{
	}

	/// <summary>
	/// The order matters: stats must reload before Init reads dataMaxHP, and the unit joins
	/// PlayerCheck before Init resets its state.
	/// </summary>
	public virtual void OnEnable()
	{
		tTargetable.enabled = true;
		VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
		if (boneAnim != null)
		{
			boneAnim.RegisterUserTriggerDelegate(FindTarget);
			boneAnim.RegisterColliderTriggerDelegate(AttackEnemy);
		}
		mData = CharacterStats.GetCharacterData(strType, int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(strType))));
		MonoSingleton<PlayerCheck>.inst.AddUnit(tMyTrans);
		Init();
	}

	public virtual void Init()
	{
		StopCoroutine("MoveDustShow");
		coMoveDust = null;
		// Spawn y is random in [-10, -8.5] and z picks a depth band from it. y = -9 gives z = 1 -
		// 0.9 = 0.1, while y = -9.5 gives z = -1 - 0.95 = -1.95. Units in the upper half therefore
		// sit on a different depth band from those in the lower half.
		if (boneAnim != null)
		{
			respawnPosition.y = Random.Range(-8.5f, -10f);
			if (respawnPosition.y > -9.25f)
			{
				respawnPosition.z = 1f + 0.1f * respawnPosition.y;
			}
			else
			{
				respawnPosition.z = -1f + 0.1f * respawnPosition.y;
			}
			fDeadLine = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.respawnPosition.x - 0.5f;
			tMyTrans.position = respawnPosition;
		}
		iHP = TextMeshExtension.Descryption(mData.dataMaxHP);
		// Bone units pass through idle so that the walk assignment is a real change and always
		// restarts the Walk clip. Spine units are only pulled out of die.
		if (SpineBoneAnim == null)
		{
			state = ANIMSTATE.idle;
			state = ANIMSTATE.walk;
		}
		else if (state == ANIMSTATE.die)
		{
			state = ANIMSTATE.idle;
		}
		if (pgb_HP != null)
		{
			pgb_HP.Value = 1f;
			fHpPercent = 1f;
		}
		if (ngui_pgb_HP != null)
		{
			ngui_pgb_HP.value = 1f;
			fHpPercent = 1f;
		}
	}

	/// <summary>
	/// Restores white tint in case a HitAction flash or death fade was cut off, and unregisters the
	/// trigger delegates OnEnable added.
	/// </summary>
	public virtual void OnDisable()
	{
		if (SpineBoneAnim != null)
		{
			SpineBoneAnim.skeleton.SetColor(Color.white);
		}
		if (SpineBoneSword != null)
		{
			SpineBoneSword.skeleton.SetColor(Color.white);
		}
		if (SpineBoneGun != null)
		{
			SpineBoneGun.skeleton.SetColor(Color.white);
		}
		if (boneAnim != null)
		{
			boneAnim.UnregisterUserTriggerDelegate(FindTarget);
			boneAnim.UnregisterColliderTriggerDelegate(AttackEnemy);
		}
		// A unit with HP at or below 0 was already removed from PlayerCheck when it entered die.
		if (int.Parse(iHP) > 0 && MonoSingleton<PlayerCheck>.inst != null)
		{
			MonoSingleton<PlayerCheck>.inst.DeleteUnit(tMyTrans);
		}
		if (boneAnim != null)
		{
			boneAnim.enabled = false;
			boneAnim.GetComponent<Animation>().enabled = false;
		}
		VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
	}

	public virtual void Update()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}
		// Outside the game state and the state with value 0, any living unit just idles.
		if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die && MonoSingleton<GameInterface>.inst.gameState != 0)
		{
			if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose)
			{
				state = ANIMSTATE.idle;
			}
			else
			{
				state = ANIMSTATE.idle;
			}
			return;
		}
		// Covers a living unit while gameState is 0.
		if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die)
		{
			state = ANIMSTATE.idle;
			return;
		}
		// Reached only during game or by a dying unit, so on lose a dying unit stops fading.
		if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose)
		{
			return;
		}
		if (Unit != null)
		{
			// The icon shows when the unit is over 30 units from the player, behind it, and the
			// player is past x 15. Its y shrinks with distance: at distance 60 it is -110 + 0.5 *
			// 220 = 0, and just over 30 it is near the 110 clamp.
			float distanceToPlayer = Vector2.Distance(base.transform.position, MonoSingleton<GameInterface>.inst.managerPlayer.transform.position);
			if (distanceToPlayer > 30f && base.transform.position.x < MonoSingleton<GameInterface>.inst.managerPlayer.transform.position.x && MonoSingleton<GameInterface>.inst.managerPlayer.transform.position.x > 15f)
			{
				Unit.transform.localPosition = Vector3.zero.sXY(50f, Mathf.Clamp(-110f + 30f / distanceToPlayer * 220f, -110f, 110f));
				Unit.gameObject.SetActive(true);
			}
			else
			{
				Unit.gameObject.SetActive(false);
			}
		}
		if (SpineBoneAnim != null)
		{
			// Randomized every frame, which makes Spine units animate at slightly jittering speeds
			// between 1.1 and 1.3.
			SpineBoneAnim.state.TimeScale = Random.Range(1.1f, 1.3f);
		}
		if (_state == ANIMSTATE.die)
		{
			diePosition.x = tMyTrans.position.x;
			diePosition.y = tMyTrans.position.y;
			tMyTrans.position = diePosition;
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
			// A bone unit starts fading only after its death clip stops playing, while a Spine
			// unit fades at once. Either way the object deactivates once alpha falls to 0.01 or
			// below.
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
						if (pgb_HP != null)
						{
							pgb_HP.gameObject.SetActive(false);
						}
						base.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if (pgb_HP != null)
				{
					pgb_HP.gameObject.SetActive(false);
				}
				fDisAppearTime += Time.deltaTime * 0.1f;
				SpineBoneAnim.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
				if (SpineBoneAnim.Skeleton.a <= 0.01f)
				{
					base.gameObject.SetActive(false);
				}
			}
			if (Unit != null)
			{
				Unit.gameObject.SetActive(false);
			}
		}
		else
		{
			// With no targets and no attack in progress, the unit walks up to fDeadLine and idles
			// past it. Any state other than walking stops the dust.
			if (tTracker.targets.Count == 0 && _state != ANIMSTATE.attack)
			{
				if (tMyTrans.position.x > fDeadLine)
				{
					StopCoroutine("MoveDustShow");
					coMoveDust = null;
					state = ANIMSTATE.idle;
				}
				else
				{
					state = ANIMSTATE.walk;
					Walk();
				}
			}
			else if (_state != ANIMSTATE.attack)
			{
				StopCoroutine("MoveDustShow");
				coMoveDust = null;
				state = ANIMSTATE.idle;
			}
			else
			{
				StopCoroutine("MoveDustShow");
				coMoveDust = null;
			}
			// An attack starts only when the cooldown is used up and a target exists. The queued
			// coroutine then resets the cooldown.
			if (fAttackdelayTime > 0f)
			{
				fAttackdelayTime -= Time.deltaTime;
			}
			else if (tTracker.targets.Count > 0)
			{
				tAttackTarget = CheckNearEnemy();
				state = ANIMSTATE.attack;
				// With this object's renderer off, damage is applied immediately rather than
				// through AttackEnemy's collider event.
				if (!GetComponent<Renderer>().enabled)
				{
					tAttackTarget.SendMessage("Hit", int.Parse(TextMeshExtension.Descryption(mData.dataAttackDamage)), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public virtual void Walk()
	{
		if (coMoveDust == null)
		{
			coMoveDust = StartCoroutine("MoveDustShow");
		}
		// Moves a fixed step per frame scaled by timeScale, so the speed follows the frame rate.
		tMyTrans.Translate(Vector3.right * fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
	}

	public virtual void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent)
	{
		if (userTriggerEvent.tag == "Attack")
		{
			// Requires clip_Attack to be non-empty, otherwise the index is out of range.
			SoundPlayManager.playClip(source_Effect, clip_Attack[Random.Range(0, clip_Attack.Length)]);
		}
	}

	/// <summary>
	/// Picks the target with the smallest x offset, so targets behind the unit win. Offsets 5 and
	/// -2 pick the -2 target. An empty list would throw; Update only calls this when Count &gt; 0.
	/// </summary>
	public Transform CheckNearEnemy()
	{
		float minOffset = 100000f;
		int index = 0;
		for (int i = 0; i < tTracker.targets.Count; i++)
		{
			float offset = tTracker.targets[i].transform.position.x - tMyTrans.position.x;
			if (minOffset > offset)
			{
				minOffset = offset;
				index = i;
			}
		}
		return tTracker.targets[index].transform;
	}

	public virtual void AttackEnemy(SmoothMoves.ColliderTriggerEvent ColliderEvent)
	{
		// Damages only on trigger enter of an Attack collider against a CapsuleCollider belonging
		// to the current target, so one swing hits that target and no bystanders.
		if (ColliderEvent.tag == "Attack" && ColliderEvent.triggerType == SmoothMoves.ColliderTriggerEvent.TRIGGER_TYPE.OnTriggerEnter && ColliderEvent.otherCollider.GetType() == typeof(CapsuleCollider) && ColliderEvent.otherCollider.transform == tAttackTarget)
		{
			tAttackTarget.SendMessage("Hit", int.Parse(TextMeshExtension.Descryption(mData.dataAttackDamage)), SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void Hit(int damage)
	{
		// Negative damage heals. Dead or immortal units ignore both damage and healing.
		if (isImmortal || state == ANIMSTATE.die)
		{
			return;
		}
		int hp = int.Parse(iHP);
		// On the stage whose decoded id is "0", any hit is forced to 1 and any heal to -1. For
		// example 37 becomes 1, -20 becomes -1, and 0 becomes 1.
		if (TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()) == "0")
		{
			damage = ((damage >= 0) ? 1 : (-1));
		}
		hp -= damage;
		// Caps healing at max HP. Damage is not floored, so HP can go negative.
		if (hp > int.Parse(TextMeshExtension.Descryption(mData.dataMaxHP)))
		{
			hp = int.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
		}
		if (base.transform.name != "Castle_CENTER" && pgb_HP != null)
		{
			MonoSingleton<DamageLabelManager>.inst.HitEvent(damage, pgb_HP.transform.position);
		}
		iHP = hp.ToString();
		if (pgb_HP != null)
		{
			pgb_HP.gameObject.SetActive(true);
			pgb_HP.GetComponent<HpViewer>().OnView();
			pgb_HP.Value = hp / float.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
			// The warning view is shown at 30% or below but not at exactly 0. Example: 3 of 10 HP
			// gives 0.3 and shows it.
			if (pgb_HP.Value <= 0.3f && pgb_HP.Value != 0f)
			{
				pgb_HP.GetComponent<HpViewer>().ShowView();
			}
			fHpPercent = pgb_HP.Value;
		}
		if (ngui_pgb_HP != null)
		{
			ngui_pgb_HP.gameObject.SetActive(true);
			ngui_pgb_HP.value = hp / float.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
			fHpPercent = ngui_pgb_HP.value;
		}
		if (hp <= 0)
		{
			// The unit stops being targetable, and every coroutine (queue, flash, dust) stops
			// before the die state is set. The death clip then has nothing left to override it.
			tTargetable.enabled = false;
			StopAllCoroutines();
			state = ANIMSTATE.die;
			fDisAppearTime = 0f;
			// Toggling off then on restarts the effect object even if it is already active.
			go_HitEffect.SetActive(false);
			go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(source_Effect, clip_Die[Random.Range(0, clip_Die.Length)]);
		}
		else if (damage > 0)
		{
			go_HitEffect.SetActive(false);
			go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(source_Effect, clip_Hit[Random.Range(0, clip_Hit.Length)]);
			StartCoroutine("HitAction");
		}
		else
		{
			// Reached for zero or negative damage on a living unit.
			go_HealEffect.SetActive(false);
			go_HealEffect.SetActive(true);
			go_HealEffect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "animation", false);
		}
	}

	/// <summary>
	/// Hides labels in the order 0 to 9 and then wraps, which assumes txt_Damage has at least 10
	/// entries.
	/// </summary>
	public void DamageRemove()
	{
		txt_Damage[nDamageRemoveCount].gameObject.SetActive(false);
		nDamageRemoveCount++;
		if (nDamageRemoveCount >= 10)
		{
			nDamageRemoveCount = 0;
		}
	}

	/// <summary>
	/// Flashes red for 0.05 s on the bone mesh, or on every Spine layer present, then returns to
	/// white.
	/// </summary>
	private IEnumerator HitAction()
	{
		if (SpineBoneAnim == null)
		{
			boneAnim.updateColors = true;
			boneAnim.SetMeshColor(Color.red);
			yield return new WaitForSeconds(0.05f);
			boneAnim.SetMeshColor(Color.white);
			yield return null;
			boneAnim.updateColors = false;
		}
		else
		{
			SpineBoneAnim.skeleton.SetColor(Color.red);
			if (SpineBoneSword != null)
			{
				SpineBoneSword.skeleton.SetColor(Color.red);
			}
			if (SpineBoneGun != null)
			{
				SpineBoneGun.skeleton.SetColor(Color.red);
			}
			yield return new WaitForSeconds(0.05f);
			SpineBoneAnim.skeleton.SetColor(Color.white);
			if (SpineBoneSword != null)
			{
				SpineBoneSword.skeleton.SetColor(Color.white);
			}
			if (SpineBoneGun != null)
			{
				SpineBoneGun.skeleton.SetColor(Color.white);
			}
			yield return null;
		}
	}

	public virtual void SpineFindTarget(AttackType attackType)
	{
	}

	/// <summary>
	/// Like SpineWaitForQueued, but on the body only it queues the follow-up after the current
	/// animation as a non-looping entry.
	/// </summary>
	public virtual IEnumerator WaitForSpineQueued(QueuedPlay next)
	{
		float time = SpineBoneAnim.skeleton.data.FindAnimation(SpineBoneAnim.AnimationName).duration;
		if (next.currentClipName == "Attack" || next.currentClipName == "Spear" || next.currentClipName == "Heal")
		{
			fAttackdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataAttackdelayTime)) + time;
		}
		else if (next.currentClipName == "Shot" || next.currentClipName == "Arrow")
		{
			fArrowdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataShotdelayTime)) + time;
		}
		yield return new WaitForSeconds(time);
		SpineBoneAnim.state.AddAnimation(0, next.nextClipName, false, 0f);
		state = next.nextState;
	}

	/// <summary>
	/// Slides the unit 20 units left over about 0.25 s, because the timer grows 4 per second. It
	/// then idles unless the unit died meanwhile. y is unchanged, since endPos copies startPos.
	/// </summary>
	public virtual IEnumerator KnockBack()
	{
		if (_state == ANIMSTATE.die)
		{
			yield break;
		}
		state = ANIMSTATE.knockback;
		float timer = 0f;
		Vector3 startPos = tMyTrans.position;
		Vector3 endPos = startPos;
		endPos.x -= 20f;
		while (timer < 1f)
		{
			yield return null;
			timer += Time.deltaTime * 4f;
			Vector3 xMoving;
			xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
			xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}
		timer = 0f;
		if (_state != ANIMSTATE.die)
		{
			state = ANIMSTATE.idle;
		}
	}

	public string FindSpineAnim(string _animName)
	{
		// Falls back to the name with its spaces removed, so "Get Poisoned" becomes "GetPoisoned".
		// The fallback is not checked against the skeleton.
		if (SpineBoneAnim.skeleton.data.FindAnimation(_animName) == null)
		{
			return _animName.Replace(" ", string.Empty);
		}
		return _animName;
	}

	/// <summary>
	/// Runs until stopped. Each pass activates every inactive dust instance, detaches it to world
	/// space and plays it, 0.2 s apart. If all are active it waits one frame.
	/// </summary>
	public virtual IEnumerator MoveDustShow()
	{
		while (true)
		{
			Spine.Unity.SkeletonAnimation[] array = pf_Dust;
			foreach (Spine.Unity.SkeletonAnimation skeletonAnimation in array)
			{
				if (!skeletonAnimation.gameObject.activeSelf)
				{
					skeletonAnimation.gameObject.SetActive(true);
					skeletonAnimation.transform.parent = null;
					skeletonAnimation.state.SetAnimation(0, "animation", false);
					yield return new WaitForSeconds(0.2f);
				}
			}
			yield return null;
		}
	}

	public virtual void PowerHit()
	{
		if (isImmortal || state == ANIMSTATE.die)
		{
			return;
		}
		int hp = int.Parse(iHP);
		// Takes half of the current HP, rounded down. At 7 HP halfHp is 3, leaving 4. At 1 HP
		// halfHp is 0, so HP stays and the heal-effect branch runs. Unlike Hit, the stage-0 rule,
		// the castle check and the warning view do not apply here.
		int halfHp = hp / 2;
		hp -= halfHp;
		if (hp > int.Parse(TextMeshExtension.Descryption(mData.dataMaxHP)))
		{
			hp = int.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
		}
		if (pgb_HP != null)
		{
			MonoSingleton<DamageLabelManager>.inst.HitEvent(halfHp, pgb_HP.transform.position);
		}
		iHP = hp.ToString();
		if (pgb_HP != null)
		{
			pgb_HP.gameObject.SetActive(true);
			pgb_HP.GetComponent<HpViewer>().OnView();
			pgb_HP.Value = hp / float.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
			fHpPercent = pgb_HP.Value;
		}
		if (ngui_pgb_HP != null)
		{
			ngui_pgb_HP.gameObject.SetActive(true);
			ngui_pgb_HP.value = hp / float.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
			fHpPercent = ngui_pgb_HP.value;
		}
		if (hp <= 0)
		{
			tTargetable.enabled = false;
			StopAllCoroutines();
			state = ANIMSTATE.die;
			fDisAppearTime = 0f;
			go_HitEffect.SetActive(false);
			go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(source_Effect, clip_Die[Random.Range(0, clip_Die.Length)]);
		}
		else if (halfHp > 0)
		{
			go_HitEffect.SetActive(false);
			go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(source_Effect, clip_Hit[Random.Range(0, clip_Hit.Length)]);
			StartCoroutine("HitAction");
		}
		else
		{
			go_HealEffect.SetActive(false);
			go_HealEffect.SetActive(true);
			go_HealEffect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "animation", false);
		}
	}
}
