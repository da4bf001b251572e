/*
 * Drives one unit in a side-scrolling PVP lane battle. Awake picks its stats and equipment,
 * OnEnable registers it and calls Init to place it at a spawn point, and Update walks it toward
 * the other side, halts it at its dead line and attacks the nearest tracked target whenever the
 * attack delay has run out. The `state` property is the hub: assigning it plays the matching clip,
 * either on a SmoothMoves BoneAnimation or, when SpineBoneAnim is set, on Spine skeletons (body
 * plus optional sword and gun). For one-shot actions it also starts a coroutine that waits out the
 * clip and then applies a queued follow-up state. Hit, PowerHit and HitFreez keep the HP string,
 * bars and effects in step and switch to die at zero HP. Update then fades the dead unit out and
 * deactivates it.
 */
using System.Collections;
using SmoothMoves;
using UnityEngine;
using System;
using System.Collections.Generic;
using TargetPro;
using Spine.Unity;

public class PVP_CharacterData : MonoBehaviour
{
	/// <summary>
	/// Animation states the `state` setter maps to clips. knockback has no case in either switch,
	/// and idle2 and freeze only have Spine cases, so on a SmoothMoves unit those only stop the
	/// queued waits. Update treats knockback and freeze as "do nothing but stop the dust".
	/// </summary>
	public enum ANIMSTATE
	{
		idle,
		walk,
		heal,
		attack,
		shot,
		spear,
		arrow,
		skill,
		delay,
		die,
		win,
		knockback,
		idle2,
		freeze
	}
	
	/// <summary>
	/// Side the unit fights for. MyUnit walks toward +x and EnemyUnit toward -x. Code that tests
	/// only for MyUnit sends none down the enemy branches, while Walk moves a none unit not at all.
	/// </summary>
	public enum PVP_TYPE
	{
		none = -1,
		MyUnit,
		EnemyUnit
	}
	
	/// <summary>
	/// One-shot SmoothMoves action and its follow-up. WaitForQueued waits for the length of
	/// currentClipName, plays nextClipName, then assigns nextState. currentClipName also chooses
	/// which delay timer is reloaded.
	/// </summary>
	public struct QueuedPlay
	{
		public string currentClipName;

		public string nextClipName;

		public ANIMSTATE nextState;

		public QueuedPlay(string _currentClipName, string _nextClipName, PVP_CharacterData.ANIMSTATE _nextState)
		{
			this.currentClipName = _currentClipName;
			this.nextClipName = _nextClipName;
			this.nextState = _nextState;
		}
	}

	/// <summary>
	/// Spine counterpart of QueuedPlay. SpineWaitForQueued reads the wait length from the body
	/// skeleton's current AnimationName, so currentClipName only chooses which delay timer is
	/// reloaded.
	/// </summary>
	public struct SpineQueuedPlay
	{
		public string currentClipName;

		public string nextClipName;

		public ANIMSTATE nextState;

		public SpineQueuedPlay(string _currentClipName, string _nextClipName, PVP_CharacterData.ANIMSTATE _nextState)
		{
			this.currentClipName = _currentClipName;
			this.nextClipName = _nextClipName;
			this.nextState = _nextState;
		}
	}

	[HideInInspector]
	public Transform tAttackTarget;

	[HideInInspector]
	public float fDisAppearTime;

	/// <summary>
	/// Current HP kept as a decimal string. Init sets it from dataMaxHP, and every hit method and
	/// OnDisable reparse it with int.Parse.
	/// </summary>
	public string iHP;

	/// <summary>
	/// Seconds left before Update may start the next attack. Attacks happen only once it is at or
	/// below 0. A queued Attack/Spear/Heal reloads it to attack delay plus clip length, for example
	/// 1.5 + 0.5 = 2.0 s between swings.
	/// </summary>
	protected float fAttackdelayTime;

	/// <summary>
	/// Reloaded to shot delay plus clip length when a Shot, Arrow or freeze clip is queued.
	/// </summary>
	protected float fArrowdelayTime;

	public BoneAnimation boneAnim;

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

	public PVP_CharacterData.PVP_TYPE ePvp_TYPE = PVP_CharacterData.PVP_TYPE.none;

	/// <summary>
	/// Stats for this unit. Awake replaces this default with the data for strType and its level.
	/// For an enemy whose strType matches none of Awake's cases, this default stays in place.
	/// </summary>
	public CharData mData = new CharData();

	[HideInInspector]
	public PVP_CharacterData.ANIMSTATE _state = PVP_CharacterData.ANIMSTATE.walk;

	/// <summary>
	/// Last HP bar value between 0 and 1. Init resets it to 1 only when one of the bars exists.
	/// </summary>
	public float fHpPercent = 1f;

	[HideInInspector]
	public bool isImmortal;

	public float fMoveSpeed = 1f;

	/// <summary>
	/// X position where walking stops. Init overwrites it from PVP_GameInterface. A MyUnit halts
	/// once x &gt; fDeadLine, an enemy once x &lt; fDeadLine.
	/// </summary>
	public float fDeadLine = -36f;

	/// <summary>
	/// Spawn point. Init replaces x with the side's start position and randomises y and z.
	/// </summary>
	public Vector3 respawnPosition = new Vector3(60f, 0f, 0f);

	/// <summary>
	/// While dying, Update copies the current x and y into this vector each frame, so only z
	/// changes, to 30.
	/// </summary>
	public Vector3 diePosition = new Vector3(0f, 0f, 30f);

	/// <summary>
	/// Fully transparent white, the colour a dead unit fades toward.
	/// </summary>
	public Color outColor = new Color(1f, 1f, 1f, 0f);

	public SkeletonAnimation SpineBoneAnim;

	public Transform tSword;

	public SkeletonAnimation SpineBoneSword;

	public Transform tGun;

	public SkeletonAnimation SpineBoneGun;

	public SkeletonAnimation SpineBoneEff;

	/// <summary>
	/// Dust puff skeletons that MoveDustShow plays while the unit walks.
	/// </summary>
	public SkeletonAnimation[] pf_Dust;

	public Vector3 dustPosition;

	/// <summary>
	/// Damage labels that DamageRemove hides in ring order.
	/// </summary>
	public tk2dTextMesh[] txt_Damage;

	private int nDamageCount;

	/// <summary>
	/// Next label DamageRemove hides, wrapping from 9 back to 0.
	/// </summary>
	private int nDamageRemoveCount;

	/// <summary>
	/// The setter passes these structs by value to WaitForQueued when the matching action state
	/// starts, so each wait uses the values held at that moment.
	/// </summary>
	public PVP_CharacterData.QueuedPlay attackNext;

	public PVP_CharacterData.QueuedPlay skillNext;

	public PVP_CharacterData.QueuedPlay spearNext;

	public PVP_CharacterData.QueuedPlay arrowNext;

	public PVP_CharacterData.QueuedPlay healNext;

	public PVP_CharacterData.QueuedPlay shotNext;

	/// <summary>
	/// Spine equivalents handed to SpineWaitForQueued by the Spine branch of the setter.
	/// </summary>
	public PVP_CharacterData.SpineQueuedPlay spineAttackNext;

	public PVP_CharacterData.SpineQueuedPlay spineSkillNext;

	public PVP_CharacterData.SpineQueuedPlay spineSpearNext;

	public PVP_CharacterData.SpineQueuedPlay spineArrowNext;

	public PVP_CharacterData.SpineQueuedPlay spineHealNext;

	public PVP_CharacterData.SpineQueuedPlay spineShotNext;

	public PVP_CharacterData.SpineQueuedPlay spineFreezeNext;

	/// <summary>
	/// Handle of the running MoveDustShow. Null means none is running, so Walk starts one. Every
	/// path that stops the coroutine by name resets this to null, because stopping it does not
	/// clear the field.
	/// </summary>
	public Coroutine coMoveDust;

	/// <summary>
	/// Seconds of scaled time accumulated by Freez. Freez resets it to 0 and the freeze ends once
	/// it reaches 5.
	/// </summary>
	private float freezTime;

	/// <summary>
	/// Assigning a different state triggers the clip change, and assigning the same state does
	/// nothing, so a running clip is not restarted. ChangeAnim sees the old and new state before
	/// _state changes. Both queue coroutines are stopped by name before a new one may start, so an
	/// older wait cannot later overwrite this state.
	/// </summary>
	public PVP_CharacterData.ANIMSTATE state
	{
		get
		{
			return this._state;
		}
		set
		{
			if (this._state != value)
			{
				this.ChangeAnim(this._state, value);
				this._state = value;
				base.StopCoroutine("WaitForQueued");
				base.StopCoroutine("SpineWaitForQueued");
				// With no Spine skeleton, SmoothMoves clips are played by name.
				if (this.SpineBoneAnim == null)
				{
					switch (this._state)
					{
					case PVP_CharacterData.ANIMSTATE.idle:
						this.boneAnim.Play("Idle");
						break;
					case PVP_CharacterData.ANIMSTATE.walk:
						this.boneAnim.Play("Walk");
						break;
					case PVP_CharacterData.ANIMSTATE.attack:
						this.boneAnim.Play("Attack");
						// When the Attack clip ends, WaitForQueued plays attackNext.nextClipName
						// and assigns attackNext.nextState.
						base.StartCoroutine("WaitForQueued", this.attackNext);
						break;
					case PVP_CharacterData.ANIMSTATE.shot:
						this.boneAnim.Play("Shot");
						base.StartCoroutine("WaitForQueued", this.shotNext);
						break;
					case PVP_CharacterData.ANIMSTATE.skill:
						// VoiceOn runs before the Skill clip. It is empty here, for subclasses.
						this.VoiceOn();
						this.boneAnim.Play("Skill");
						base.StartCoroutine("WaitForQueued", this.skillNext);
						break;
					case PVP_CharacterData.ANIMSTATE.heal:
						this.boneAnim.Play("Heal");
						base.StartCoroutine("WaitForQueued", this.healNext);
						break;
					case PVP_CharacterData.ANIMSTATE.spear:
						this.boneAnim.Play("Spear");
						base.StartCoroutine("WaitForQueued", this.spearNext);
						break;
					case PVP_CharacterData.ANIMSTATE.arrow:
						this.boneAnim.Play("Arrow");
						base.StartCoroutine("WaitForQueued", this.arrowNext);
						break;
					// Removing the unit from its side's registry here means every path into die
					// (Hit, PowerHit, HitFreez) deregisters it. OnDisable therefore only removes
					// units that still have HP.
					case PVP_CharacterData.ANIMSTATE.die:
						if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
						{
							MonoSingleton<PlayerCheck>.inst.DeleteUnit(this.tMyTrans);
						}
						else
						{
							MonoSingleton<EnemyCheck>.inst.DeleteUnit(this.tMyTrans);
						}
						this.boneAnim.Play("Die");
						break;
					// delay shows the idle clip but keeps the state as delay.
					case PVP_CharacterData.ANIMSTATE.delay:
						this.boneAnim.Play("Idle");
						break;
					case PVP_CharacterData.ANIMSTATE.win:
						this.boneAnim.Play("Win");
						break;
					}
				}
				else
				{
					// Each Spine animation goes on track 0 of the body, replacing what was there,
					// and is mirrored on the sword and gun skeletons when one is equipped.
					switch (this._state)
					{
					case PVP_CharacterData.ANIMSTATE.idle:
						// idle is the only case that also checks each skeleton's state object for
						// null.
						if (this.SpineBoneAnim != null && this.SpineBoneAnim.state != null)
						{
							this.SpineBoneAnim.state.SetAnimation(0, "Idle", true);
						}
						if (this.SpineBoneSword != null && this.SpineBoneSword.state != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, "Idle", true);
						}
						if (this.SpineBoneGun != null && this.SpineBoneGun.state != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, "Idle", true);
						}
						break;
					case PVP_CharacterData.ANIMSTATE.idle2:
						if (this.SpineBoneAnim != null)
						{
							this.SpineBoneAnim.state.SetAnimation(0, "Idle2", true);
						}
						break;
					case PVP_CharacterData.ANIMSTATE.walk:
						this.SpineBoneAnim.state.SetAnimation(0, "Walk", true);
						if (this.SpineBoneSword != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, "Walk", true);
						}
						if (this.SpineBoneGun != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, "Walk", true);
						}
						break;
					case PVP_CharacterData.ANIMSTATE.attack:
						this.SpineBoneAnim.state.SetAnimation(0, "Attack", false);
						if (this.SpineBoneSword != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, "Attack", false);
						}
						if (this.SpineBoneGun != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, "Attack", false);
						}
						base.StartCoroutine("SpineWaitForQueued", this.spineAttackNext);
						break;
					case PVP_CharacterData.ANIMSTATE.shot:
						// FindSpineAnim is applied to the body name, which may exist with or
						// without spaces. The sword and gun always get the literal name.
						this.SpineBoneAnim.state.SetAnimation(0, this.FindSpineAnim("Attack2"), false);
						if (this.SpineBoneSword != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, "Attack2", false);
						}
						if (this.SpineBoneGun != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, "Attack2", false);
						}
						base.StartCoroutine("SpineWaitForQueued", this.spineShotNext);
						break;
					case PVP_CharacterData.ANIMSTATE.skill:
						this.SpineBoneAnim.state.SetAnimation(0, this.FindSpineAnim("skill"), false);
						if (this.SpineBoneSword != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, "skill", false);
						}
						if (this.SpineBoneGun != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, "skill", false);
						}
						// The effect skeleton is shown for the skill. The Complete handler hooked
						// in Start hides it again when its animation finishes.
						if (this.SpineBoneEff != null)
						{
							this.SpineBoneEff.gameObject.SetActive(true);
							this.SpineBoneEff.state.SetAnimation(0, this.FindSpineAnim("skill"), false);
						}
						base.StartCoroutine("SpineWaitForQueued", this.spineSkillNext);
						break;
					case PVP_CharacterData.ANIMSTATE.heal:
						// For this one strType, heal plays the body's attack clip alone. Every
						// other type plays the poisoned clip on all skeletons.
						if (this.strType == " 9.Qqn")
						{
							this.SpineBoneAnim.state.SetAnimation(0, this.FindSpineAnim("Attack"), false);
						}
						else
						{
							this.SpineBoneAnim.state.SetAnimation(0, this.FindSpineAnim("Get Poisoned"), false);
							if (this.SpineBoneSword != null)
							{
								this.SpineBoneSword.state.SetAnimation(0, this.FindSpineAnim("Get Poisoned"), false);
							}
							if (this.SpineBoneGun != null)
							{
								this.SpineBoneGun.state.SetAnimation(0, this.FindSpineAnim("Get Poisoned"), false);
							}
						}
						base.StartCoroutine("SpineWaitForQueued", this.spineHealNext);
						break;
					case PVP_CharacterData.ANIMSTATE.spear:
						this.SpineBoneAnim.state.SetAnimation(0, "Attack", false);
						if (this.SpineBoneSword != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, "Attack", false);
						}
						if (this.SpineBoneGun != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, "Attack", false);
						}
						base.StartCoroutine("SpineWaitForQueued", this.spineSpearNext);
						break;
					case PVP_CharacterData.ANIMSTATE.arrow:
						this.SpineBoneAnim.state.SetAnimation(0, "Attack", false);
						if (this.SpineBoneSword != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, "Attack", false);
						}
						if (this.SpineBoneGun != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, "Attack", false);
						}
						base.StartCoroutine("SpineWaitForQueued", this.spineArrowNext);
						break;
					case PVP_CharacterData.ANIMSTATE.die:
						if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
						{
							MonoSingleton<PlayerCheck>.inst.DeleteUnit(this.tMyTrans);
						}
						else
						{
							MonoSingleton<EnemyCheck>.inst.DeleteUnit(this.tMyTrans);
						}
						this.SpineBoneAnim.state.SetAnimation(0, "Death", false);
						if (this.SpineBoneSword != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, "Death", false);
						}
						if (this.SpineBoneGun != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, "Death", false);
						}
						break;
					case PVP_CharacterData.ANIMSTATE.delay:
						this.SpineBoneAnim.state.SetAnimation(0, "Idle", true);
						if (this.SpineBoneSword != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, "Idle", true);
						}
						if (this.SpineBoneGun != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, "Idle", true);
						}
						break;
					case PVP_CharacterData.ANIMSTATE.win:
						// If the body skeleton has no victory animation, the previous animation
						// keeps playing.
						if (this.SpineBoneAnim.skeleton.data.FindAnimation("victory") != null)
						{
							this.SpineBoneAnim.state.SetAnimation(0, "victory", true);
							if (this.SpineBoneSword != null)
							{
								this.SpineBoneSword.state.SetAnimation(0, "victory", true);
							}
							if (this.SpineBoneGun != null)
							{
								this.SpineBoneGun.state.SetAnimation(0, "victory", true);
							}
						}
						break;
					// The body plays the freeze clip once while the sword and gun loop it.
					// spineFreezeNext then decides what follows.
					case PVP_CharacterData.ANIMSTATE.freeze:
						this.SpineBoneAnim.state.SetAnimation(0, this.FindSpineAnim("Get Freez"), false);
						if (this.SpineBoneSword != null)
						{
							this.SpineBoneSword.state.SetAnimation(0, this.FindSpineAnim("Get Freez"), true);
						}
						if (this.SpineBoneGun != null)
						{
							this.SpineBoneGun.state.SetAnimation(0, this.FindSpineAnim("Get Freez"), true);
						}
						base.StartCoroutine("SpineWaitForQueued", this.spineFreezeNext);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns the SmoothMoves components back on after OffRender and starts OnColor. A Spine unit
	/// only runs OnColor, which just waits one frame.
	/// </summary>
	public virtual void OnRender()
	{
		if (this.SpineBoneAnim == null)
		{
			this.boneAnim.enabled = true;
			this.boneAnim.GetComponent<Animation>().enabled = true;
			this.boneAnim.GetComponent<Renderer>().enabled = true;
		}
		base.StartCoroutine("OnColor");
	}

	/// <summary>
	/// Hook called by the setter with the previous and new state before _state is updated. Empty
	/// here.
	/// </summary>
	public virtual void ChangeAnim(PVP_CharacterData.ANIMSTATE pre, PVP_CharacterData.ANIMSTATE next)
	{
	}

	/// <summary>
	/// Forces the SmoothMoves mesh to white with colour updates on, waits until its alpha is
	/// exactly 1, then turns colour updates off again.
	/// </summary>
	private IEnumerator OnColor()
	{
		if (this.SpineBoneAnim == null)
		{
			this.boneAnim.updateColors = true;
			this.boneAnim.SetMeshColor(Color.white);
			yield return null;
			while (this.boneAnim.mMeshColor.a != 1f)
			{
				yield return null;
			}
			this.boneAnim.updateColors = false;
		}
		else
		{
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Touches boneAnim unconditionally, so the component must be assigned even on a Spine unit.
	/// </summary>
	public virtual void OffRender()
	{
		this.boneAnim.enabled = false;
		this.boneAnim.GetComponent<Animation>().enabled = false;
		this.boneAnim.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Clip length comes from boneAnim's clip named currentClipName. The delay timer is reloaded
	/// before waiting, so Update's countdown runs during the clip. Example: Attack clip 0.6 s and
	/// attack delay 1.0 gives fAttackdelayTime = 1.6. After the wait, nextClipName plays and
	/// assigning nextState lets the setter play that state's own clip too.
	/// </summary>
	public virtual IEnumerator WaitForQueued(PVP_CharacterData.QueuedPlay next)
	{
		float time = this.boneAnim[next.currentClipName].length;
		if (next.currentClipName == "Attack" || next.currentClipName == "Spear" || next.currentClipName == "Heal")
		{
			this.fAttackdelayTime = float.Parse(this.mData.dataAttackdelayTime.Descryption()) + time;
		}
		else if (next.currentClipName == "Shot" || next.currentClipName == "Arrow")
		{
			this.fArrowdelayTime = float.Parse(this.mData.dataShotdelayTime.Descryption()) + time;
		}
		yield return new WaitForSeconds(time);
		this.boneAnim.Play(next.nextClipName);
		this.state = next.nextState;
		yield break;
	}

	/// <summary>
	/// Wait length is the duration of the body's current Spine animation. The freeze clip, under
	/// either spelling FindSpineAnim returns, counts with the shot group. After the wait,
	/// nextClipName loops on all skeletons, and the state change may replace it with that state's
	/// own animation.
	/// </summary>
	public virtual IEnumerator SpineWaitForQueued(PVP_CharacterData.SpineQueuedPlay next)
	{
		float time = this.SpineBoneAnim.skeleton.data.FindAnimation(this.SpineBoneAnim.AnimationName).duration;
		if (next.currentClipName == "Attack" || next.currentClipName == "Spear" || next.currentClipName == "Heal")
		{
			this.fAttackdelayTime = float.Parse(this.mData.dataAttackdelayTime.Descryption()) + time;
		}
		else if (next.currentClipName == "Shot" || next.currentClipName == "Arrow" || next.currentClipName == this.FindSpineAnim("Get Freez"))
		{
			this.fArrowdelayTime = float.Parse(this.mData.dataShotdelayTime.Descryption()) + time;
		}
		yield return new WaitForSeconds(time);
		this.SpineBoneAnim.state.SetAnimation(0, next.nextClipName, true);
		if (this.SpineBoneSword != null)
		{
			this.SpineBoneSword.state.SetAnimation(0, next.nextClipName, true);
		}
		if (this.SpineBoneGun != null)
		{
			this.SpineBoneGun.state.SetAnimation(0, next.nextClipName, true);
		}
		this.state = next.nextState;
		yield break;
	}

	/// <summary>
	/// Runs once per component. It caches the transform and creates a non-looping effect
	/// AudioSource, then equips weapons before loading stats.
	/// </summary>
	public virtual void Awake()
	{
		if (this.tMyTrans == null)
		{
			this.tMyTrans = base.transform;
		}
		if (this.source_Effect == null)
		{
			this.source_Effect = base.gameObject.AddComponent<AudioSource>();
			this.source_Effect.loop = false;
			this.source_Effect.playOnAwake = false;
		}
		if (this.tSword != null && this.tGun != null)
		{
			// Slots 1 to 5: each child "Gun0n"/"Sword0n" is shown only if its equipment check
			// passes, and all others are hidden. If several pass, the highest slot becomes
			// SpineBoneGun or SpineBoneSword. Each child must exist, since Find returning null
			// would throw here.
			for (int i = 0; i < 5; i++)
			{
				if (CharacterItem.CheckGunEquip(TextMeshExtension.Encryption(string.Format("gun0{0}", (i + 1)))))
				{
					this.tGun.Find("Gun0" + (i + 1)).gameObject.SetActive(true);
					this.SpineBoneGun = this.tGun.Find("Gun0" + (i + 1)).GetComponent<SkeletonAnimation>();
				}
				else
				{
					this.tGun.Find("Gun0" + (i + 1)).gameObject.SetActive(false);
				}
				if (CharacterItem.CheckSwordEquip(TextMeshExtension.Encryption(string.Format("sw0{0}", (i + 1)))))
				{
					this.tSword.Find("Sword0" + (i + 1)).gameObject.SetActive(true);
					this.SpineBoneSword = this.tSword.Find("Sword0" + (i + 1)).GetComponent<SkeletonAnimation>();
				}
				else
				{
					this.tSword.Find("Sword0" + (i + 1)).gameObject.SetActive(false);
				}
			}
		}
		// A MyUnit loads stats at its stored level, a decrypted string parsed to int. An enemy
		// uses the level from a fixed index of nPvpEnemyUnit chosen by strType.
		if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
		{
			this.mData = CharacterStats.GetCharacterData(this.strType, int.Parse(CharacterStats.GetLevel(this.strType).Descryption()));
		}
		else
		{
			switch (this.strType)
			{
			case "8(?Uuj":
				this.mData = CharacterStats.GetCharacterData(this.strType, MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[0]);
				break;
			case ",?.":
				this.mData = CharacterStats.GetCharacterData(this.strType, MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[1]);
				break;
			case "%,7Iu":
				this.mData = CharacterStats.GetCharacterData(this.strType, MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[2]);
				break;
			case ")'2Iiv":
				this.mData = CharacterStats.GetCharacterData(this.strType, MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[3]);
				break;
			case " 9.Qqn":
				this.mData = CharacterStats.GetCharacterData(this.strType, MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[4]);
				break;
			case ". 7Jdl1":
				this.mData = CharacterStats.GetCharacterData(this.strType, MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[5]);
				break;
			case "</.Xo":
				this.mData = CharacterStats.GetCharacterData(this.strType, MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[6]);
				UnityEngine.Debug.Log("mData catle level ? : " + CharacterStats.GetCharacterData(this.strType, MonoSingleton<GameDataManager>.inst.nPvpEnemyUnit[6]).dataLevel);
				break;
			}
		}
	}

	/// <summary>
	/// Multiplies each SmoothMoves clip's fps by the global frame speed. That is why it belongs
	/// here, where it runs once, not in OnEnable.
	/// </summary>
	public virtual void Start()
	{
		if (this.boneAnim != null)
		{
			int clipCount = this.boneAnim.GetClipCount();
			for (int i = 0; i < clipCount; i++)
			{
				this.boneAnim[i].fps *= MonoSingleton<GameDataManager>.inst.Fps.frameSpeed;
			}
		}
		if (this.SpineBoneEff != null)
		{
			// Hides the effect skeleton whenever an animation on it completes, which ends the
			// skill effect shown by the setter.
			this.SpineBoneEff.state.Complete += delegate(Spine.TrackEntry trackEntry)
			{
				this.SpineBoneEff.gameObject.SetActive(false);
			};
		}
	}

	public virtual void VoiceOn()
	{
	}

	/// <summary>
	/// Runs on every activation, including when a unit deactivated by Update's fade is enabled
	/// again. It re-enables targeting, registers sound volume and SmoothMoves event delegates, and
	/// adds the unit to its side's registry (except one strType). Init then resets it.
	/// </summary>
	public virtual void OnEnable()
	{
		this.tTargetable.enabled = true;
		VolumeManager.AddVolumeController(this.source_Effect, SOUNDTYPE.SOUND);
		if (this.boneAnim != null)
		{
			this.boneAnim.RegisterUserTriggerDelegate(new UserTriggerDelegate(this.FindTarget));
			this.boneAnim.RegisterColliderTriggerDelegate(new ColliderTriggerDelegate(this.AttackEnemy));
		}
		if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
		{
			if (this.strType != "</.Xo")
			{
				MonoSingleton<PlayerCheck>.inst.AddUnit(this.tMyTrans);
			}
		}
		else if (this.strType != "</.Xo")
		{
			MonoSingleton<EnemyCheck>.inst.AddUnit(this.tMyTrans);
		}
		this.Init();
	}

	/// <summary>
	/// Resets a unit for a fresh run: stops the dust, places it, refills HP and restarts its
	/// animation.
	/// </summary>
	public virtual void Init()
	{
		base.StopCoroutine("MoveDustShow");
		this.coMoveDust = null;
		if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
		{
			// Three strTypes spawn 5 units further along their walking direction: +5 for MyUnit,
			// -5 for an enemy.
			this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosMyUnit;
			this.fDeadLine = MonoSingleton<PVP_GameInterface>.inst.fEndPosMyUnit;
			switch (this.strType)
			{
			case "8(?Uuj":
				this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosMyUnit + 5f;
				break;
			case ")'2Iiv":
				this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosMyUnit + 5f;
				break;
			case " 9.Qqn":
				this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosMyUnit + 5f;
				break;
			}
		}
		else
		{
			this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosEnemyUnit;
			this.fDeadLine = MonoSingleton<PVP_GameInterface>.inst.fEndPosEnemyUnit;
			switch (this.strType)
			{
			case "8(?Uuj":
				this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosEnemyUnit - 5f;
				break;
			case ")'2Iiv":
				this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosEnemyUnit - 5f;
				break;
			case " 9.Qqn":
				this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosEnemyUnit - 5f;
				break;
			}
		}
		// y is drawn between -10 and -8.5, and z splits units into two depth bands. Example: y =
		// -9 gives z = 1 - 0.9 = 0.1, while y = -9.5 gives z = -1 - 0.95 = -1.95. One strType
		// instead gets y = -11 ± 0.2 and keeps its z. The position is applied only when boneAnim
		// is set.
		if (this.boneAnim != null)
		{
			if (this.strType != "8(?Uuj")
			{
				this.respawnPosition.y = UnityEngine.Random.Range(-8.5f, -10f);
				if (this.respawnPosition.y > -9.25f)
				{
					this.respawnPosition.z = 1f + 0.1f * this.respawnPosition.y;
				}
				else
				{
					this.respawnPosition.z = -1f + 0.1f * this.respawnPosition.y;
				}
			}
			else
			{
				this.respawnPosition.y = -11f + UnityEngine.Random.Range(-0.2f, 0.2f);
			}
			this.tMyTrans.position = this.respawnPosition;
		}
		this.iHP = this.mData.dataMaxHP.Descryption();
		// The setter ignores equal values, so setting idle before walk makes the Walk clip replay
		// even if the state was already walk. Spine units start idle and Update switches them to
		// walk.
		if (this.SpineBoneAnim == null)
		{
			this.state = PVP_CharacterData.ANIMSTATE.idle;
			this.state = PVP_CharacterData.ANIMSTATE.walk;
		}
		else
		{
			this.state = PVP_CharacterData.ANIMSTATE.idle;
		}
		// Both bars are refilled. fHpPercent is reset only when at least one bar exists.
		if (this.pgb_HP != null)
		{
			this.pgb_HP.Value = 1f;
			this.fHpPercent = 1f;
		}
		if (this.ngui_pgb_HP != null)
		{
			this.ngui_pgb_HP.value = 1f;
			this.fHpPercent = 1f;
		}
	}

	/// <summary>
	/// Restores white tints left by a HitAction flash or the death fade and unhooks the SmoothMoves
	/// delegates. Units still alive are removed from their registry, because the die case of the
	/// setter has already removed dead ones. The singletons are null-checked because they may
	/// already be gone when this runs.
	/// </summary>
	public virtual void OnDisable()
	{
		if (this.SpineBoneAnim != null)
		{
			this.SpineBoneAnim.skeleton.SetColor(Color.white);
		}
		if (this.SpineBoneSword != null)
		{
			this.SpineBoneSword.skeleton.SetColor(Color.white);
		}
		if (this.SpineBoneGun != null)
		{
			this.SpineBoneGun.skeleton.SetColor(Color.white);
		}
		if (this.boneAnim != null)
		{
			this.boneAnim.UnregisterUserTriggerDelegate(new UserTriggerDelegate(this.FindTarget));
			this.boneAnim.UnregisterColliderTriggerDelegate(new ColliderTriggerDelegate(this.AttackEnemy));
		}
		if (int.Parse(this.iHP) > 0)
		{
			if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
			{
				if (MonoSingleton<PlayerCheck>.inst != null)
				{
					MonoSingleton<PlayerCheck>.inst.DeleteUnit(this.tMyTrans);
				}
			}
			else if (MonoSingleton<EnemyCheck>.inst != null)
			{
				MonoSingleton<EnemyCheck>.inst.DeleteUnit(this.tMyTrans);
			}
		}
		if (this.boneAnim != null)
		{
			this.boneAnim.enabled = false;
			this.boneAnim.GetComponent<Animation>().enabled = false;
		}
		VolumeManager.RemoveVolumeController(this.source_Effect, SOUNDTYPE.SOUND);
	}

	/// <summary>
	/// The checks run in a fixed order: pause, knockback or freeze first, then match end, then
	/// dying, then normal walking and attacking.
	/// </summary>
	public virtual void Update()
	{
		// With time stopped, or while knocked back or frozen, only the dust is halted: no
		// movement, no attack countdown.
		if (Time.timeScale == 0f || this._state == PVP_CharacterData.ANIMSTATE.knockback || this._state == PVP_CharacterData.ANIMSTATE.freeze)
		{
			base.StopCoroutine("MoveDustShow");
			this.coMoveDust = null;
		}
		else if (MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.win || MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.lose || MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.draw)
		{
			if (this.state != PVP_CharacterData.ANIMSTATE.die)
			{
				this.state = PVP_CharacterData.ANIMSTATE.idle;
			}
		}
		else
		{
			if (this.SpineBoneAnim != null)
			{
				// Spine playback speed is redrawn between 1.1 and 1.3 every frame.
				this.SpineBoneAnim.state.TimeScale = UnityEngine.Random.Range(1.1f, 1.3f);
			}
			// Dying units are moved to z = 30 at their current x and y, and their dust is stopped.
			if (this._state == PVP_CharacterData.ANIMSTATE.die)
			{
				this.diePosition.x = this.tMyTrans.position.x;
				this.diePosition.y = this.tMyTrans.position.y;
				this.tMyTrans.position = this.diePosition;
				base.StopCoroutine("MoveDustShow");
				this.coMoveDust = null;
				if (this.SpineBoneAnim == null)
				{
					// The SmoothMoves fade starts only after the death clip stops. fDisAppearTime
					// grows by 0.1 per second and is used as the Lerp factor from the current
					// colour, so the fade speeds up. At 60 fps, after one second each frame moves
					// about 10 % of the way. Below alpha 0.01 the object is deactivated.
					if (!this.boneAnim.isPlaying)
					{
						this.boneAnim.updateColors = true;
						this.fDisAppearTime += Time.deltaTime * 0.1f;
						this.boneAnim.mMeshColor = Color.Lerp(this.boneAnim.mMeshColor, this.outColor, this.fDisAppearTime);
						if (this.boneAnim.mMeshColor.a <= 0.01f)
						{
							this.boneAnim.updateColors = false;
							if (this.pgb_HP != null)
							{
								this.pgb_HP.gameObject.SetActive(false);
							}
							base.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					// A Spine unit's HP bar is hidden right away, and its body fades by the same
					// compounding Lerp. The sword and gun tints are left alone here.
					if (this.pgb_HP != null)
					{
						this.pgb_HP.gameObject.SetActive(false);
					}
					this.fDisAppearTime += Time.deltaTime * 0.1f;
					this.SpineBoneAnim.skeleton.SetColor(Color.Lerp(this.SpineBoneAnim.Skeleton.GetColor(), this.outColor, this.fDisAppearTime));
					if (this.SpineBoneAnim.Skeleton.a <= 0.01f)
					{
						base.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				// With no targets and not attacking, the unit walks until it passes its dead line,
				// then idles with the dust stopped.
				if (this.tTracker.targets.Count == 0 && this._state != PVP_CharacterData.ANIMSTATE.attack)
				{
					if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
					{
						if (this.tMyTrans.position.x > this.fDeadLine)
						{
							base.StopCoroutine("MoveDustShow");
							this.coMoveDust = null;
							this.state = PVP_CharacterData.ANIMSTATE.idle;
						}
						else
						{
							this.state = PVP_CharacterData.ANIMSTATE.walk;
							this.Walk();
						}
					}
					else if (this.tMyTrans.position.x < this.fDeadLine)
					{
						base.StopCoroutine("MoveDustShow");
						this.coMoveDust = null;
						this.state = PVP_CharacterData.ANIMSTATE.idle;
					}
					else
					{
						this.state = PVP_CharacterData.ANIMSTATE.walk;
						this.Walk();
					}
				}
				else if (this._state != PVP_CharacterData.ANIMSTATE.attack)
				{
					base.StopCoroutine("MoveDustShow");
					this.coMoveDust = null;
					this.state = PVP_CharacterData.ANIMSTATE.idle;
				}
				else
				{
					base.StopCoroutine("MoveDustShow");
					this.coMoveDust = null;
				}
				// The countdown runs down by frame time. When it reaches zero and a target exists,
				// the nearest one is chosen, the attack state starts, and Hit is sent at once with
				// the stat damage. AttackEnemy sends Hit separately on collider events.
				if (this.fAttackdelayTime > 0f)
				{
					this.fAttackdelayTime -= Time.deltaTime;
				}
				else if (this.tTracker.targets.Count > 0)
				{
					this.tAttackTarget = this.CheckNearEnemy();
					this.state = PVP_CharacterData.ANIMSTATE.attack;
					this.tAttackTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Starts the dust once, then moves the unit along its local x. The step is per frame, scaled
	/// by timeScale but not by deltaTime. Example: fMoveSpeed 1 and Fps.moveSpeed 0.1 give 0.1
	/// units every frame.
	/// </summary>
	public virtual void Walk()
	{
		if (this.coMoveDust == null)
		{
			this.coMoveDust = base.StartCoroutine("MoveDustShow");
		}
		if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
		{
			this.tMyTrans.Translate(Vector3.right * this.fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
		}
		else if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.EnemyUnit)
		{
			this.tMyTrans.Translate(Vector3.left * this.fMoveSpeed * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);
		}
	}

	/// <summary>
	/// SmoothMoves user-trigger handler. It only plays a random attack sound for events tagged
	/// Attack.
	/// </summary>
	public virtual void FindTarget(UserTriggerEvent userTriggerEvent)
	{
		if (userTriggerEvent.tag == "Attack")
		{
			SoundPlayManager.playClip(this.source_Effect, this.clip_Attack[UnityEngine.Random.Range(0, this.clip_Attack.Length)]);
		}
	}

	/// <summary>
	/// Distance is signed along the walking direction, and the smallest value wins, so a target
	/// behind the unit (negative) beats one ahead. Example: a MyUnit at x 0 with targets at 5 and 3
	/// picks 3. If no distance is below 100000, index 0 is returned. The tracker must hold at least
	/// one target.
	/// </summary>
	public Transform CheckNearEnemy()
	{
		float minDistance = 100000f;
		int index = 0;
		if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
		{
			for (int i = 0; i < this.tTracker.targets.Count; i++)
			{
				float distance = this.tTracker.targets[i].transform.position.x - this.tMyTrans.position.x;
				if (minDistance > distance)
				{
					minDistance = distance;
					index = i;
				}
			}
		}
		else
		{
			for (int j = 0; j < this.tTracker.targets.Count; j++)
			{
				float distance = this.tMyTrans.position.x - this.tTracker.targets[j].transform.position.x;
				if (minDistance > distance)
				{
					minDistance = distance;
					index = j;
				}
			}
		}
		return this.tTracker.targets[index].transform;
	}

	/// <summary>
	/// Sends Hit only on an Attack-tagged trigger enter whose other collider is exactly a
	/// CapsuleCollider (the type must match exactly) and belongs to the current attack target.
	/// </summary>
	public virtual void AttackEnemy(ColliderTriggerEvent ColliderEvent)
	{
		if (ColliderEvent.tag == "Attack" && ColliderEvent.triggerType == ColliderTriggerEvent.TRIGGER_TYPE.OnTriggerEnter && ColliderEvent.otherCollider.GetType() == typeof(CapsuleCollider) && ColliderEvent.otherCollider.transform == this.tAttackTarget)
		{
			this.tAttackTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Negative damage heals, capped at max HP. Example: max 100, HP 95, damage -20 gives 115,
	/// clamped to 100. Immortal or dying units ignore hits. No damage label is shown for an object
	/// named Castle_CENTER.
	/// </summary>
	public virtual void Hit(int damage)
	{
		if (this.isImmortal || this.state == PVP_CharacterData.ANIMSTATE.die)
		{
			return;
		}
		int hp = int.Parse(this.iHP);
		hp -= damage;
		if (hp > int.Parse(this.mData.dataMaxHP.Descryption()))
		{
			hp = int.Parse(this.mData.dataMaxHP.Descryption());
		}
		if (base.transform.name != "Castle_CENTER" && this.pgb_HP != null)
		{
			MonoSingleton<DamageLabelManager>.inst.HitEvent(damage, this.pgb_HP.transform.position);
		}
		this.iHP = hp.ToString();
		// The bar value is HP divided by max as a float. The low-HP warning shows at or below 0.3
		// but not at exactly 0.
		if (this.pgb_HP != null)
		{
			this.pgb_HP.gameObject.SetActive(true);
			this.pgb_HP.GetComponent<HpViewer>().OnView();
			this.pgb_HP.Value = hp / float.Parse(this.mData.dataMaxHP.Descryption());
			if (this.pgb_HP.Value <= 0.3f && this.pgb_HP.Value != 0f)
			{
				this.pgb_HP.GetComponent<HpViewer>().ShowView();
			}
			this.fHpPercent = this.pgb_HP.Value;
		}
		if (this.ngui_pgb_HP != null)
		{
			this.ngui_pgb_HP.gameObject.SetActive(true);
			this.ngui_pgb_HP.value = hp / float.Parse(this.mData.dataMaxHP.Descryption());
			this.fHpPercent = this.ngui_pgb_HP.value;
		}
		// Coroutines are stopped before switching to die, so no queued wait or knockback can
		// change the state afterward. Each effect is turned off and on so its animation restarts.
		// Zero damage takes the heal branch.
		if (hp <= 0)
		{
			this.tTargetable.enabled = false;
			base.StopAllCoroutines();
			this.state = PVP_CharacterData.ANIMSTATE.die;
			this.fDisAppearTime = 0f;
			this.go_HitEffect.SetActive(false);
			this.go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(this.source_Effect, this.clip_Die[UnityEngine.Random.Range(0, this.clip_Die.Length)]);
		}
		else if (damage > 0)
		{
			this.go_HitEffect.SetActive(false);
			this.go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(this.source_Effect, this.clip_Hit[UnityEngine.Random.Range(0, this.clip_Hit.Length)]);
			base.StartCoroutine("HitAction");
		}
		else
		{
			this.go_HealEffect.SetActive(false);
			this.go_HealEffect.SetActive(true);
			this.go_HealEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "animation", false);
		}
	}

	/// <summary>
	/// Hides the next damage label in ring order, so txt_Damage needs at least 10 entries.
	/// </summary>
	public void DamageRemove()
	{
		this.txt_Damage[this.nDamageRemoveCount].gameObject.SetActive(false);
		this.nDamageRemoveCount++;
		if (this.nDamageRemoveCount >= 10)
		{
			this.nDamageRemoveCount = 0;
		}
	}

	/// <summary>
	/// Flashes the unit red for 0.05 s, then restores white on the mesh or on every equipped
	/// skeleton. OnDisable also restores white if the unit is disabled mid-flash.
	/// </summary>
	private IEnumerator HitAction()
	{
		if (this.SpineBoneAnim == null)
		{
			this.boneAnim.updateColors = true;
			this.boneAnim.SetMeshColor(Color.red);
			yield return new WaitForSeconds(0.05f);
			this.boneAnim.SetMeshColor(Color.white);
			yield return null;
			this.boneAnim.updateColors = false;
		}
		else
		{
			this.SpineBoneAnim.skeleton.SetColor(Color.red);
			if (this.SpineBoneSword != null)
			{
				this.SpineBoneSword.skeleton.SetColor(Color.red);
			}
			if (this.SpineBoneGun != null)
			{
				this.SpineBoneGun.skeleton.SetColor(Color.red);
			}
			yield return new WaitForSeconds(0.05f);
			this.SpineBoneAnim.skeleton.SetColor(Color.white);
			if (this.SpineBoneSword != null)
			{
				this.SpineBoneSword.skeleton.SetColor(Color.white);
			}
			if (this.SpineBoneGun != null)
			{
				this.SpineBoneGun.skeleton.SetColor(Color.white);
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Empty hook for subclasses.
	/// </summary>
	public virtual void SpineFindTarget(AttackType attackType)
	{
	}

	/// <summary>
	/// Same timing and delay reload as SpineWaitForQueued, but it takes a QueuedPlay and appends
	/// nextClipName, non-looping, after the current body animation instead of replacing it.
	/// </summary>
	public virtual IEnumerator WaitForSpineQueued(PVP_CharacterData.QueuedPlay next)
	{
		float time = this.SpineBoneAnim.skeleton.data.FindAnimation(this.SpineBoneAnim.AnimationName).duration;
		if (next.currentClipName == "Attack" || next.currentClipName == "Spear" || next.currentClipName == "Heal")
		{
			this.fAttackdelayTime = float.Parse(this.mData.dataAttackdelayTime.Descryption()) + time;
		}
		else if (next.currentClipName == "Shot" || next.currentClipName == "Arrow")
		{
			this.fArrowdelayTime = float.Parse(this.mData.dataShotdelayTime.Descryption()) + time;
		}
		yield return new WaitForSeconds(time);
		this.SpineBoneAnim.state.AddAnimation(0, next.nextClipName, false, 0f);
		this.state = next.nextState;
		yield break;
	}

	/// <summary>
	/// Pushes a living unit 5 units back over 0.25 s, since timer grows 4 × deltaTime per frame and
	/// Mathf.Lerp clamps at 1. The knockback state keeps Update from moving or attacking meanwhile.
	/// If the end point would fall beyond -27 (MyUnit) or 27 (enemy), no push happens and the unit
	/// returns to idle at once.
	/// </summary>
	public virtual IEnumerator KnockBack()
	{
		if (this._state == PVP_CharacterData.ANIMSTATE.die)
		{
			yield break;
		}
		this.state = PVP_CharacterData.ANIMSTATE.knockback;
		float timer = 0f;
		Vector3 startPos = this.tMyTrans.position;
		Vector3 endPos = startPos;
		if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
		{
			endPos.x -= 5f;
		}
		else if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.EnemyUnit)
		{
			endPos.x += 5f;
		}
		if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
		{
			if (endPos.x > -27f)
			{
				while (timer < 1f)
				{
					yield return null;
					timer += Time.deltaTime * 4f;
					Vector3 xMoving;
					xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
					xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
					xMoving.z = this.tMyTrans.position.z;
					this.tMyTrans.position = xMoving;
				}
			}
		}
		else if (endPos.x < 27f)
		{
			while (timer < 1f)
			{
				yield return null;
				timer += Time.deltaTime * 4f;
				Vector3 xMoving;
				xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
				xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
				xMoving.z = this.tMyTrans.position.z;
				this.tMyTrans.position = xMoving;
			}
		}
		timer = 0f;
		// Returns to idle only if the unit did not die during the push.
		if (this._state != PVP_CharacterData.ANIMSTATE.die)
		{
			this.state = PVP_CharacterData.ANIMSTATE.idle;
		}
		yield break;
	}

	/// <summary>
	/// Like KnockBack, but the push distance depends on strType, between 20 and 30 units. A type
	/// with no case keeps endPos at its start, so it stands still for 0.25 s before idling.
	/// </summary>
	public virtual IEnumerator PowerKnockBack()
	{
		if (this._state == PVP_CharacterData.ANIMSTATE.die)
		{
			yield break;
		}
		this.state = PVP_CharacterData.ANIMSTATE.knockback;
		float timer = 0f;
		Vector3 startPos = this.tMyTrans.position;
		Vector3 endPos = startPos;
		if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
		{
			switch (this.strType)
			{
			case "8(?Uuj":
				endPos.x -= 30f;
				break;
			case ",?.":
				endPos.x -= 26f;
				break;
			case "%,7Iu":
				endPos.x -= 24f;
				break;
			case ")'2Iiv":
				endPos.x -= 28f;
				break;
			case " 9.Qqn":
				endPos.x -= 20f;
				break;
			case ". 7Jdl1":
				endPos.x -= 20f;
				break;
			}
		}
		else if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.EnemyUnit)
		{
			switch (this.strType)
			{
			case "8(?Uuj":
				endPos.x += 30f;
				break;
			case ",?.":
				endPos.x += 26f;
				break;
			case "%,7Iu":
				endPos.x += 24f;
				break;
			case ")'2Iiv":
				endPos.x += 28f;
				break;
			case " 9.Qqn":
				endPos.x += 20f;
				break;
			case ". 7Jdl1":
				endPos.x += 20f;
				break;
			}
		}
		if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
		{
			if (endPos.x > -27f)
			{
				while (timer < 1f)
				{
					yield return null;
					timer += Time.deltaTime * 4f;
					Vector3 xMoving;
					xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
					xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
					xMoving.z = this.tMyTrans.position.z;
					this.tMyTrans.position = xMoving;
				}
			}
		}
		else if (endPos.x < 27f)
		{
			while (timer < 1f)
			{
				yield return null;
				timer += Time.deltaTime * 4f;
				Vector3 xMoving;
				xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
				xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
				xMoving.z = this.tMyTrans.position.z;
				this.tMyTrans.position = xMoving;
			}
		}
		timer = 0f;
		if (this._state != PVP_CharacterData.ANIMSTATE.die)
		{
			this.state = PVP_CharacterData.ANIMSTATE.idle;
		}
		yield break;
	}

	/// <summary>
	/// Returns the name unchanged if the body skeleton has it, otherwise with all spaces removed,
	/// e.g. "Get Freez" becomes "GetFreez". The stripped name is not checked. SpineBoneAnim must be
	/// set.
	/// </summary>
	public string FindSpineAnim(string _animName)
	{
		if (this.SpineBoneAnim.skeleton.data.FindAnimation(_animName) == null)
		{
			return _animName.Replace(" ", string.Empty);
		}
		return _animName;
	}

	/// <summary>
	/// Each inactive dust puff is detached from the unit and played, with 0.2 s between puffs. If
	/// every puff is active, the loop waits a frame and checks again. The loop runs until
	/// it is stopped by name.
	/// </summary>
	public virtual IEnumerator MoveDustShow()
	{
		for (;;)
		{
			foreach (SkeletonAnimation dust in this.pf_Dust)
			{
				if (!dust.gameObject.activeSelf)
				{
					dust.gameObject.SetActive(true);
					dust.transform.parent = null;
					dust.state.SetAnimation(0, "animation", false);
					yield return new WaitForSeconds(0.2f);
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Removes half the current HP using integer division. Example: 7 gives halfHp 3 and leaves 4.
	/// For any positive HP at least 1 remains, and at HP 1 halfHp is 0, so the heal effect branch
	/// runs. The rest mirrors Hit, minus the low-HP warning.
	/// </summary>
	public virtual void PowerHit()
	{
		if (this.isImmortal || this.state == PVP_CharacterData.ANIMSTATE.die)
		{
			return;
		}
		int hp = int.Parse(this.iHP);
		int halfHp = hp / 2;
		hp -= halfHp;
		if (hp > int.Parse(this.mData.dataMaxHP.Descryption()))
		{
			hp = int.Parse(this.mData.dataMaxHP.Descryption());
		}
		UnityEngine.Debug.Log(string.Concat(new object[]
		{
			"this name : ",
			base.transform.name,
			"  transform.position : ",
			Camera.main.ScreenToWorldPoint(base.transform.position)
		}));
		if (this.pgb_HP != null)
		{
			MonoSingleton<DamageLabelManager>.inst.HitEvent(halfHp, this.pgb_HP.transform.position);
		}
		this.iHP = hp.ToString();
		if (this.pgb_HP != null)
		{
			this.pgb_HP.gameObject.SetActive(true);
			this.pgb_HP.GetComponent<HpViewer>().OnView();
			this.pgb_HP.Value = hp / float.Parse(this.mData.dataMaxHP.Descryption());
			this.fHpPercent = this.pgb_HP.Value;
		}
		if (this.ngui_pgb_HP != null)
		{
			this.ngui_pgb_HP.gameObject.SetActive(true);
			this.ngui_pgb_HP.value = hp / float.Parse(this.mData.dataMaxHP.Descryption());
			this.fHpPercent = this.ngui_pgb_HP.value;
		}
		if (hp <= 0)
		{
			this.tTargetable.enabled = false;
			base.StopAllCoroutines();
			this.state = PVP_CharacterData.ANIMSTATE.die;
			this.fDisAppearTime = 0f;
			this.go_HitEffect.SetActive(false);
			this.go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(this.source_Effect, this.clip_Die[UnityEngine.Random.Range(0, this.clip_Die.Length)]);
		}
		else if (halfHp > 0)
		{
			this.go_HitEffect.SetActive(false);
			this.go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(this.source_Effect, this.clip_Hit[UnityEngine.Random.Range(0, this.clip_Hit.Length)]);
			base.StartCoroutine("HitAction");
		}
		else
		{
			this.go_HealEffect.SetActive(false);
			this.go_HealEffect.SetActive(true);
			this.go_HealEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "animation", false);
		}
	}

	/// <summary>
	/// Replays the freeze animation, then counts 5 seconds of scaled time before setting _state to
	/// idle directly, without the setter, so no clip changes. When timeScale is 0, each step adds
	/// nothing and the freeze does not advance.
	/// </summary>
	private IEnumerator Freez()
	{
		this.freezTime = 0f;
		this.SpineBoneAnim.state.SetAnimation(0, this.FindSpineAnim("Get Freez"), false);
		if (this.SpineBoneSword != null)
		{
			this.SpineBoneSword.state.SetAnimation(0, this.FindSpineAnim("Get Freez"), true);
		}
		if (this.SpineBoneGun != null)
		{
			this.SpineBoneGun.state.SetAnimation(0, this.FindSpineAnim("Get Freez"), true);
		}
		while (this.freezTime < 5f)
		{
			float time = Time.deltaTime * Time.timeScale;
			this.freezTime += time;
			yield return new WaitForSeconds(time);
		}
		this._state = PVP_CharacterData.ANIMSTATE.idle;
		yield break;
	}

	/// <summary>
	/// Applies damage (negative heals, capped at max) and freezes a Spine unit. It does not check
	/// isImmortal or the die state. Setting _state directly to freeze makes Update skip the unit,
	/// and the freeze clip is played here instead of through the setter. Only the tk2d bar is
	/// updated.
	/// </summary>
	public void HitFreez(int damage)
	{
		int hp = int.Parse(this.iHP);
		hp -= damage;
		if (hp > int.Parse(this.mData.dataMaxHP.Descryption()))
		{
			hp = int.Parse(this.mData.dataMaxHP.Descryption());
		}
		this.iHP = hp.ToString();
		UnityEngine.Debug.Log("Freeze???????????????????");
		this._state = PVP_CharacterData.ANIMSTATE.freeze;
		this.SpineBoneAnim.state.SetAnimation(0, this.FindSpineAnim("Get Freez"), false);
		if (this.SpineBoneSword != null)
		{
			this.SpineBoneSword.state.SetAnimation(0, this.FindSpineAnim("Get Freez"), true);
		}
		if (this.SpineBoneGun != null)
		{
			this.SpineBoneGun.state.SetAnimation(0, this.FindSpineAnim("Get Freez"), true);
		}
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.FREEZ);
		if (this.pgb_HP != null)
		{
			MonoSingleton<DamageLabelManager>.inst.HitEvent(damage, this.pgb_HP.transform.position);
			this.pgb_HP.gameObject.SetActive(true);
			this.pgb_HP.GetComponent<HpViewer>().OnView();
			this.pgb_HP.Value = hp / float.Parse(this.mData.dataMaxHP.Descryption());
		}
		// At zero HP, tweens and coroutines are stopped first so Freez cannot later reset _state.
		// The setter then runs the die case because _state is freeze.
		if (hp <= 0)
		{
			iTween.Stop(base.gameObject);
			base.StopAllCoroutines();
			this.state = PVP_CharacterData.ANIMSTATE.die;
			this.tTargetable.enabled = false;
			this.fDisAppearTime = 0f;
			this.go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(this.source_Effect, this.clip_Die[UnityEngine.Random.Range(0, this.clip_Die.Length)]);
		}
		else if (damage > 0)
		{
			this.go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(this.source_Effect, this.clip_Hit[UnityEngine.Random.Range(0, this.clip_Hit.Length)]);
			base.StartCoroutine("HitAction");
			base.StartCoroutine("Freez");
		}
		else
		{
			this.go_HealEffect.SetActive(false);
			this.go_HealEffect.SetActive(true);
			this.go_HealEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "animation", false);
			base.StartCoroutine("Freez");
		}
	}
}
