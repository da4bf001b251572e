/*
 * Drives one enemy unit: it walks left towards a dead line, stops to attack whatever its
 * TargetTracker holds, and takes damage, heals, slows, knockbacks, tornado lifts and death fades.
 * Nearly every behaviour change goes through the state property, whose setter plays the matching
 * clip on either a SmoothMoves BoneAnimation or, when SpineBoneAnim is set, a Spine skeleton.
 * Attack-like states start a queued coroutine that waits for the clip, sets the attack cooldown
 * that Update counts down, then moves to a follow-up state. Hit points are kept as a decimal
 * string in iHP, while stats in mData are passed through TextMeshExtension.Descryption before
 * parsing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;
using TargetPro;
using Spine.Unity;

/// <summary>
/// Lifecycle order matters: Awake loads mData, OnEnable registers with EnemyCheck and calls Init
/// (which reads mData), and Start scales clip fps and records it in fOriginFps for later restores.
/// </summary>
public class SkeletonData : MonoBehaviour
{
	/// <summary>
	/// The BoneAnimation branch of the state setter has no case for freeze, so on that path
	/// entering freeze changes no clip.
	/// </summary>
	public enum ANIMSTATE
	{
		idle,
		walk,
		heal,
		attack,
		shot,
		spear,
		skill,
		delay,
		updown,
		knockback,
		tornado,
		freeze,
		die
	};

	/// <summary>
	/// Follow-up for a one-shot clip: currentClipName picks which cooldown WaitForQueued sets,
	/// nextClipName is played once the clip's length has passed, and nextState is assigned after
	/// that.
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
	/// Same shape as QueuedPlay, consumed by SpineWaitForQueued; the next clip is set looping on
	/// track 0.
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

	[HideInInspector]
	public Transform tAttackTarget;
	[HideInInspector]
	public float fDisAppearTime = 0f;
	/// <summary>
	/// Current hit points as a decimal integer string; Init resets it from mData.dataMaxHP, and Hit
	/// and HitFreez parse, change and write it back.
	/// </summary>
	public string iHP;
	/// <summary>
	/// Seconds left before the next attack; set by the queued coroutines to the attack delay plus
	/// the clip length, and counted down in Update.
	/// </summary>
	protected float fAttackdelayTime = 0f;
	protected float fArrowdelayTime = 0f;
	public SmoothMoves.BoneAnimation boneAnim;
	public TargetTracker tTracker;
	public GameObject go_HealEffect;
	public tk2dUIProgressBar pgb_HP;
	public Transform tMyTrans;
	public string strType;
	public Targetable tTargetable;
	public GameObject go_HitEffect;

	public AudioClip[] clip_Attack;
	public AudioClip[] clip_Shot;
	public AudioClip[] clip_Die;
	public AudioClip[] clip_Hit;
	[HideInInspector]
	public AudioSource source_Effect;

	/// <summary>
	/// Set by SlowStart and cleared by SlowEnd, so a second slow cannot stack on the first.
	/// </summary>
	public bool isFreezing = false;
	/// <summary>
	/// Movement multiplier used in Walk; 1 is full speed, and SlowStart sets it to the slow factor,
	/// e.g. 0.5 halves both walking speed and clip fps.
	/// </summary>
	public float fFreeze = 1f;
	/// <summary>
	/// Clip fps after Start's frameSpeed scaling, indexed like boneAnim's clips; SlowEnd and
	/// OnRender copy these back.
	/// </summary>
	public float[] fOriginFps;
	/// <summary>
	/// True while a tornado holds the unit; the knockback coroutines refuse to start and abort
	/// their loops while it is set.
	/// </summary>
	bool isTornado = false;
	/// <summary>
	/// Local position relative to the old parent, saved in TornadoOn and written back in
	/// TornadoOff.
	/// </summary>
	Vector3 vOriginPosition;
	/// <summary>
	/// Ground-lane y chosen in Init; Walk snaps the unit back to it after any vertical
	/// displacement.
	/// </summary>
	private float fTornadoOriginY;
	public EnemyData mData = new EnemyData();
	[HideInInspector]
	public ANIMSTATE _state = ANIMSTATE.walk;
	public float fMoveSpeed = 1f;
	/// <summary>
	/// x below which Walk switches to idle.
	/// </summary>
	public float fDeadLine = -36f;
	public Vector3 respawnPosition = new Vector3(226, 0, 0);
	/// <summary>
	/// Only z is fixed here; the die branch of Update copies the current x and y in each frame, so
	/// the corpse keeps its place but moves to depth 40.
	/// </summary>
	protected Vector3 diePosition = new Vector3(0,0,40);

	/// <summary>
	/// Fade target for the death fade; alpha 0 makes the unit invisible once the lerp gets close.
	/// </summary>
	public Color outColor= new Color(1,1,1,0);
	
	public SkeletonAnimation SpineBoneAnim = null;
	public SkeletonAnimation[] pf_Dust;
	public Vector3 dustPosition;
	
	public SkeletonAnimation SpineKnockBack;
	/// <summary>
	/// Follow-ups handed to WaitForQueued by the BoneAnimation branch of the setter.
	/// </summary>
	public QueuedPlay attackNext;
	public QueuedPlay spearNext;
	public QueuedPlay healNext;
	public QueuedPlay skillNext;
	public QueuedPlay shotNext;

	/// <summary>
	/// Follow-ups handed to SpineWaitForQueued by the Spine branch of the setter.
	/// </summary>
	public SpineQueuedPlay spineAttackNext;
	public SpineQueuedPlay spineSkillNext;
	public SpineQueuedPlay spineSpearNext;
	public SpineQueuedPlay spineHealNext;
	public SpineQueuedPlay spineShotNext;

	/// <summary>
	/// Handle of the running MoveDustShow; null means none, so Walk starts at most one, and each
	/// place that stops it also nulls it.
	/// </summary>
	public Coroutine coMoveDust = null;

	public ANIMSTATE state
	{
		get
		{
			return _state;
		}
		
		set
		{
			// Only a real change does anything, so assigning the current state again neither
			// restarts its clip nor its queued coroutine.
			if (_state != value)
			{
				_state = value;
				
				// Any pending follow-up from the previous state is cancelled first, otherwise an
				// old WaitForQueued could later overwrite the new state.
				StopCoroutine("WaitForQueued");
				StopCoroutine("SpineWaitForQueued");
				// No Spine skeleton means the BoneAnimation path with cross-fades by fixed clip
				// names.
				if(SpineBoneAnim == null)
				{
					switch (_state)
					{
					case ANIMSTATE.idle:
						boneAnim.CrossFade("Idle");	
						break;
					case ANIMSTATE.walk:
						boneAnim.CrossFade("Walk");	
						break;
					case ANIMSTATE.attack:
						boneAnim.CrossFade("Attack");
						StartCoroutine("WaitForQueued", attackNext );
						break;
					case ANIMSTATE.shot:
						boneAnim.CrossFade("Shot");
						StartCoroutine("WaitForQueued", shotNext );
						break;
					case ANIMSTATE.skill:
						boneAnim.CrossFade("Skill");	
						StartCoroutine("WaitForQueued", skillNext);
						break;
					case ANIMSTATE.heal:
						boneAnim.CrossFade("Heal");	
						StartCoroutine("WaitForQueued", healNext );
						break;
					case ANIMSTATE.spear:
						boneAnim.CrossFade("Spear");	
						StartCoroutine("WaitForQueued", spearNext);
						break;
					// Death side effects run here, once per transition: the unit leaves
					// EnemyCheck, the wave gauge drops, loot may spawn and any slow is undone
					// before the death clip starts.
					case ANIMSTATE.die:
                        MonoSingleton<EnemyCheck>.inst.DeleteUnit(tMyTrans);
                        WaveGauge.GaugeDown();
						ItemDrop();
						SlowEnd();
						boneAnim.CrossFade("Die");	
						break;
					case ANIMSTATE.knockback:
						boneAnim.CrossFade("Idle");	
						break;
					case ANIMSTATE.updown:
						boneAnim.CrossFade("Idle");	
						break;
					case ANIMSTATE.tornado:
						boneAnim.CrossFade("Idle");	
						break;
					case ANIMSTATE.delay:
						boneAnim.CrossFade("Idle");	
						break;
						
					}
				}
				else
				{
					// Spine path: clip names differ between skeletons, so most cases probe with
					// FindAnimation or go through FindSpineAnim, which falls back to the name
					// without spaces.
					switch (_state)
					{
					case ANIMSTATE.idle:
						if (SpineBoneAnim.skeleton.data.FindAnimation("Idle") == null)
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("base"), true);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Idle"), true);
						}
						break;
					case ANIMSTATE.walk:
						if (SpineBoneAnim.skeleton.data.FindAnimation("Walk") == null)
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("base"), true);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Walk"), true);
						}
						
						break;
					// If no "Attack" clip exists the literal "Attak" is tried; both branches queue
					// the same follow-up.
					case ANIMSTATE.attack:
						if (SpineBoneAnim.skeleton.data.FindAnimation("Attack") == null)
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Attak"), false);
							StartCoroutine("SpineWaitForQueued", spineAttackNext );
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Attack"), false);
							StartCoroutine("SpineWaitForQueued", spineAttackNext );
						}
						break;
					case ANIMSTATE.shot:

						// strType is compared against strings made by
						// TextMeshExtension.Encryption; for these three types the clip is set by
						// fixed name and no follow-up is queued, so Update's next pass moves the
						// state back to walk or idle.
						if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09"))
						{
							SpineBoneAnim.state.SetAnimation(0, "Attack-2", false);
						}
						else if (strType == TextMeshExtension.Encryption("Skeleton_Healer"))
						{
							SpineBoneAnim.state.SetAnimation(0, "Attack-1", false);
						}
						else if (SpineBoneAnim.skeleton.data.FindAnimation("Attack2") != null)
						{
							
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Attack2"), false);
							StartCoroutine("SpineWaitForQueued", spineShotNext );
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Attack"), false);
							StartCoroutine("SpineWaitForQueued", spineShotNext );
						}
						break ;
					// Both branches queue spineSkillNext; the clip is a freeze clip, chosen by
					// fixed name for the three listed types and by FindSpineAnim otherwise.
					case ANIMSTATE.skill:

						if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
						{
							SpineBoneAnim.state.SetAnimation(0, "Freez", false);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Freez"), false);
						}
						StartCoroutine("SpineWaitForQueued", spineSkillNext);
						break;
					case ANIMSTATE.heal:

						if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
						{
							SpineBoneAnim.state.SetAnimation(0, "Attack-1", false);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Poisoned"), false);
						}
						StartCoroutine("SpineWaitForQueued", spineHealNext );
						break;
					case ANIMSTATE.spear:
						SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Attack"), false);
						StartCoroutine("SpineWaitForQueued", spineSpearNext );
						break;
					// Same removal, gauge, loot and slow-ending steps as the BoneAnimation path.
					case ANIMSTATE.die:
						MonoSingleton<EnemyCheck>.inst.DeleteUnit(tMyTrans);
						WaveGauge.GaugeDown();
						ItemDrop();
						SlowEnd();
						// AddAnimation with delay 0 queues the death clip after whatever is
						// playing, using "Idle" when the skeleton has no "Death".
						SpineBoneAnim.state.AddAnimation(0, FindSpineAnimCheck("Death","Idle"), false,0);
						break;
					case ANIMSTATE.knockback:
						if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
						{
							SpineBoneAnim.state.SetAnimation(0, "Hit", false);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
						}
						break;
					case ANIMSTATE.updown:
						if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
						{
							SpineBoneAnim.state.SetAnimation(0, "Hit", false);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
						}
						break;
					case ANIMSTATE.tornado:
						if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
						{
							SpineBoneAnim.state.SetAnimation(0, "Hit", false);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
						}
						break;

					case ANIMSTATE.delay:
						if (SpineBoneAnim.skeleton.data.FindAnimation("Idle") == null)
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("base"), true);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Idle"), true);
						}

						break;
					case ANIMSTATE.freeze:
						if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
						{
							SpineBoneAnim.state.SetAnimation(0, "Freez", false);
						}
						else
						{
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Freez"), false);
						}
						break;

					}
				}
			}
		}
	}

	/// <summary>
	/// Runs once per instance, after Awake and the first OnEnable, so fOriginFps holds the already
	/// scaled rates.
	/// </summary>
	public virtual void Start()
	{
		int count = boneAnim.GetClipCount();
		for (int i = 0; i < count; i++)
		{
			// Clip speed is multiplied by the global frameSpeed, e.g. 24 fps with frameSpeed 1.5
			// becomes 36.
			boneAnim[i].fps = boneAnim[i].fps*MonoSingleton<GameDataManager>.inst.Fps.frameSpeed;
		}
		
		// Recorded after scaling, so SlowEnd and OnRender restore the scaled rate rather than the
		// authored one.
		fOriginFps = new float[count];
		
		for (int i = 0; i < fOriginFps.Length; i++)
		{
			fOriginFps[i] = boneAnim[i].fps;
		}
	}

	/// <summary>
	/// Runs before OnEnable, which matters because OnEnable calls Init and Init reads mData.
	/// </summary>
	public virtual void Awake()
	{
		if (tMyTrans == null)
		{
			tMyTrans = transform;
		}
		
		if (source_Effect == null)
		{
			source_Effect = gameObject.AddComponent< AudioSource>();
			source_Effect.loop = false;
			source_Effect.playOnAwake = false;
		}
		// Stats are looked up by strType, so strType must be set on the prefab before the object
		// wakes.
		this.mData = EnemyStats.GetCharacterData(strType);
	}

	/// <summary>
	/// Each enable, including reuse of a disabled object, re-registers the animation callbacks and
	/// resets the unit through Init.
	/// </summary>
	public virtual void OnEnable()
	{
		tTargetable.enabled = true;
		VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
		MonoSingleton<EnemyCheck>.inst.AddUnit(tMyTrans);
		// User trigger events drive attack sounds and collider trigger events drive damage;
		// OnDisable unregisters both.
		boneAnim.RegisterUserTriggerDelegate(FindTarget);
		boneAnim.RegisterColliderTriggerDelegate(AttackEnemy);
		Init();
	}

	/// <summary>
	/// Puts the unit back at a random spawn point at full health and restarts its colour.
	/// </summary>
	public virtual void Init()
	{
		// A dust coroutine left over from an earlier life is stopped so Walk can start a fresh
		// one.
		StopCoroutine("MoveDustShow");
		coMoveDust = null;
		
		// Range with floats gives y in [-11.9, -10], which also splits units into two depth bands
		// below.
		respawnPosition.y = UnityEngine.Random.Range(-11.9f, -10f);

		// Above -11 depth is 2 + 0.1y, otherwise -2 + 0.1y; e.g. y = -10.5 gives z = 0.95 and y =
		// -11.5 gives z = -3.15, so the two bands never overlap.
		if (respawnPosition.y > -11f)
		{
			respawnPosition.z = 2.0f + (0.1f * respawnPosition.y);
		}
		else
		{
			respawnPosition.z = (-2.0f + (0.1f * respawnPosition.y));
		}
		// Only x comes from the shared respawner; y and z stay per unit.
		respawnPosition.x = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.respawnPosition.x;


		// Walk uses this y as the lane to return to after tornado or updown moves.
		fTornadoOriginY = respawnPosition.y;

		tMyTrans.position = respawnPosition;

		iHP = TextMeshExtension.Descryption(mData.dataMaxHP);
		pgb_HP.Value = 1;
		// Going through idle first forces a real change, so walk's cross-fade plays even when the
		// stored state was already walk.
		if(SpineBoneAnim == null)
		{
			state = ANIMSTATE.idle;
			state = ANIMSTATE.walk;
		}
		else
		{
			// For Spine only a dead unit is reset; a living one keeps its state until Update
			// changes it.
			if (state == ANIMSTATE.die)
			{
				state = ANIMSTATE.idle;

			}
		}
		isFreezing = false;
		fFreeze = 1;
		StartCoroutine("OnColor");
	}

	/// <summary>
	/// Undoes OnEnable's registrations and stops the bone animation while the object is inactive.
	/// </summary>
	public virtual void OnDisable()
	{
		boneAnim.UnregisterUserTriggerDelegate(FindTarget);
		boneAnim.UnregisterColliderTriggerDelegate(AttackEnemy);

		// A dead unit was already removed from EnemyCheck by the die transition, so only living
		// units are removed here; the null check covers the singleton being gone.
		if (int.Parse(iHP) > 0 && MonoSingleton<EnemyCheck>.inst != null)
		{
			MonoSingleton<EnemyCheck>.inst.DeleteUnit(tMyTrans);
		}

		boneAnim.enabled = false;
		boneAnim.GetComponent<Animation>().enabled = false;


		VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
	}

	/// <summary>
	/// Adds 5 % of the unit's point value to the encrypted clear prize, then may drop a pickup at
	/// the unit's x on its ground lane.
	/// </summary>
	public virtual void ItemDrop()
	{
		Vector3 ItemDropPosition = tMyTrans.position;
		// The drop lands on the spawn lane y, not at the height where the unit died (it could be
		// mid-air from a tornado or updown).
		ItemDropPosition.y = respawnPosition.y;
		// Gold share: e.g. a point value of 120 gives 120 * 0.05 = 6.
		int addGold = Mathf.RoundToInt(float.Parse(TextMeshExtension.Descryption(this.mData.dataPoint)) * 0.05f);

		// clearPrize is held encrypted, so it is decrypted, increased, and encrypted again.
		MonoSingleton<GameDataManager>.inst.clearPrize = TextMeshExtension.Encryption((int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.clearPrize)) + addGold).ToString());

		// Range(0, 101) yields 0 to 100, so the drop chance is 40 in 101; within that, 50 in 101
		// choose the money branch and the rest a point pickup.
		if (Random.Range(0, 101) < 40)
		{
			if (Random.Range(0, 101) < 50)
			{
				// In the scene named DRAGON the money branch also drops a point pickup.
				if (Application.loadedLevelName != "DRAGON")
				{
					MonoSingleton<GameInterface>.inst.managerEnemyRespawner.rc_Money.nextFree.GetComponent<ItemManager>().DropItem(ItemDropPosition, TextMeshExtension.Descryption(mData.dataPoint));
				}
				else
				{
					MonoSingleton<GameInterface>.inst.managerEnemyRespawner.rc_Point.nextFree.GetComponent<ItemManager>().DropItem(ItemDropPosition, TextMeshExtension.Descryption(mData.dataPoint));
				}			
			}
			else
			{
				MonoSingleton<GameInterface>.inst.managerEnemyRespawner.rc_Point.nextFree.GetComponent<ItemManager>().DropItem(ItemDropPosition, TextMeshExtension.Descryption(mData.dataPoint));
			}
		}
	}

	/// <summary>
	/// Per-frame decision: frozen cases bail out, a dead unit fades, a living one walks or idles
	/// and attacks when its cooldown is over.
	/// </summary>
	public virtual void Update()
	{
		// While paused or being moved by knockback, tornado or freeze, the unit neither walks nor
		// attacks, and dust stops.
		if (Time.timeScale == 0 || _state == SkeletonData.ANIMSTATE.knockback || _state == SkeletonData.ANIMSTATE.tornado || _state == SkeletonData.ANIMSTATE.freeze)
		{
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
			return;
		}

		// Outside active play every living unit is held in idle.
		if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die)
		{
			state = ANIMSTATE.idle;
			return;
		}
		if (SpineBoneAnim != null)
		{
			// A random playback speed each frame keeps Spine units out of step with each other.
			SpineBoneAnim.state.TimeScale = Random.Range(0.9f, 1.1f);
		}
		// Dead units only fade and then deactivate; returning here keeps them from walking or
		// attacking.
		if ( _state == SkeletonData.ANIMSTATE.die) // Die시
		{
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
			// Keeps x and y but pushes the body to z = 40 each frame.
			diePosition.x = tMyTrans.position.x;
			diePosition.y = tMyTrans.position.y;
			tMyTrans.position = diePosition;
			pgb_HP.gameObject.SetActive(false);
			if(SpineBoneAnim == null)
			{
				// The BoneAnimation fade waits until the death clip has finished playing.
				if (!boneAnim.isPlaying)
				{
					boneAnim.updateColors = true;
					// The lerp factor grows by a tenth of a second per second, so each frame
					// closes a larger share of the gap to outColor; the object is deactivated once
					// alpha falls to 0.01 or below.
					fDisAppearTime += Time.deltaTime * 0.1f;
					boneAnim.mMeshColor = Color.Lerp(boneAnim.mMeshColor, outColor, fDisAppearTime);
					if (boneAnim.mMeshColor.a <= 0.01f)
					{
						boneAnim.updateColors = false;
						gameObject.SetActive(false);

					}
				}
			}
			else
			{
				// Same fade for Spine, but it starts immediately rather than after the death clip.
				fDisAppearTime += Time.deltaTime * 0.1f;

				SpineBoneAnim.Skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime) );

				if (SpineBoneAnim.Skeleton.a <= 0.01f)
				{
					gameObject.SetActive(false);

				}
			}
			return;
		}
		else
		{
			// After a loss living units freeze in whatever state they hold.
			if(MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose)
			{
				return;
			}
			// Movement choice: with no target and no attack in progress the unit walks; with a
			// target it stands idle; an attack or spear clip is never interrupted here.
			if (tTracker.targets.Count == 0 && _state != ANIMSTATE.attack && _state != ANIMSTATE.spear)
			{
				state = ANIMSTATE.walk;
				Walk();
			}
			else
			{
				if (_state != ANIMSTATE.attack && _state != ANIMSTATE.spear)
				{
					state = ANIMSTATE.idle;
					StopCoroutine("MoveDustShow");
					coMoveDust = null;
				}
			}
			
			// Attacks wait for the cooldown set by the queued coroutine (attack delay plus clip
			// length, e.g. 1.5 + 0.8 = 2.3 s).
			if (fAttackdelayTime > 0)
			{
				fAttackdelayTime -= Time.deltaTime;
				return;
			}

			// When the cooldown is over and a target exists, the nearest one is chosen and attack
			// or spear is picked with equal odds.
			if (tTracker.targets.Count > 0)
			{
				tAttackTarget = CheckNearEnemy();


				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					state = ANIMSTATE.attack;
				}
				else
				{
					state = ANIMSTATE.spear;
				}
				
				// With the renderer turned off by OffRender the bone animation is disabled, so
				// damage is sent immediately instead of waiting for AttackEnemy's collider event.
				if (!GetComponent<Renderer>().enabled)
				{
					tAttackTarget.SendMessage("Hit", int.Parse(TextMeshExtension.Descryption(mData.dataAttackDamage)), SendMessageOptions.DontRequireReceiver);
				}			
			}
		}
	}

	/// <summary>
	/// One frame of walking: ensures dust is running, snaps back to the lane y, and moves left.
	/// </summary>
	public void Walk()
	{
		if (coMoveDust == null)
		{
			coMoveDust = StartCoroutine("MoveDustShow");
		}
		
		// Restores the lane height after a tornado or updown left the unit elsewhere.
		if( tMyTrans.position.y != fTornadoOriginY)
		{
			Vector3 __vector3 = tMyTrans.position;
			__vector3.y = fTornadoOriginY;
	
			tMyTrans.position = __vector3;
		}
	
		// Distance is per frame, not per second: fMoveSpeed * fFreeze * the global moveSpeed *
		// timeScale, e.g. 1 * 0.5 * 0.2 * 1 = 0.1 units per frame while slowed to half.
		tMyTrans.Translate(Vector3.left * fMoveSpeed * fFreeze * MonoSingleton<GameDataManager>.inst.Fps.moveSpeed * Time.timeScale);

		// Past the dead line the unit switches to idle.
		if (tMyTrans.position.x < fDeadLine)
		{	
			state = ANIMSTATE.idle;
		}
	}

	/// <summary>
	/// Animation user-trigger callback: tagged Attack or Spear frames play a random attack clip.
	/// </summary>
	public virtual void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent)
	{
		if (userTriggerEvent.tag == "Attack" || userTriggerEvent.tag == "Spear")
		{
			SoundPlayManager.playClip(source_Effect, clip_Attack[UnityEngine.Random.Range(0, clip_Attack.Length)]);
		}
	}

	/// <summary>
	/// Picks the target with the smallest (own x minus target x), i.e. the largest x; for targets
	/// to the left that is the closest. Callers only use it when targets holds at least one entry.
	/// </summary>
	public Transform CheckNearEnemy()
	{
		float fmin = 100000;
		int iTarget = 0;
		for (int i = 0; i < tTracker.targets.Count; i++)
		{
			float fi = tMyTrans.position.x - tTracker.targets[i].transform.position.x;
			// A target to the right gives a negative difference and so always beats any target to
			// the left.
			if (fmin > fi)
			{
				fmin = fi;
				iTarget = i;
			}
		}

		// If no difference is below 100000, index 0 is returned.
		return tTracker.targets[iTarget].transform;
	}

	/// <summary>
	/// Animation collider callback: an attack or spear collider deals damage only on entering the
	/// capsule collider of the chosen target.
	/// </summary>
	public virtual void AttackEnemy(SmoothMoves.ColliderTriggerEvent ColliderEvent)
	{
		if (ColliderEvent.tag == "Attack" || ColliderEvent.tag == "Spear")
		{
			// Checking the collider type and the exact transform keeps the swing from damaging
			// anything but tAttackTarget.
			if (ColliderEvent.triggerType == SmoothMoves.ColliderTriggerEvent.TRIGGER_TYPE.OnTriggerEnter && ColliderEvent.otherCollider.GetType() == typeof(CapsuleCollider) && ColliderEvent.otherCollider.transform == tAttackTarget)
			{
				tAttackTarget.SendMessage("Hit", int.Parse(TextMeshExtension.Descryption(mData.dataAttackDamage)), SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Applies damage; negative or zero values act as a heal with a heal effect. HP is capped at
	/// max, e.g. 30 HP with damage -40 gives 70, clamped to 50 of 50.
	/// </summary>
	public void Hit(int damage)
    {
        if (_state == ANIMSTATE.die)
        {
            return;
        }
        int iHealth = int.Parse(iHP);
        iHealth -= damage;
        // There is no lower clamp, so HP can go below zero; the die check below treats that as
        // dead.
        if (iHealth > int.Parse(TextMeshExtension.Descryption(mData.dataMaxHP)))
        {
            iHealth = int.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
        }
        iHP = iHealth.ToString();
        MonoSingleton<DamageLabelManager>.inst.HitEvent(damage, pgb_HP.transform.position);

        pgb_HP.gameObject.SetActive(true);
        pgb_HP.GetComponent<HpViewer>().OnView();
        // The bar shows the ratio, e.g. 20 of 50 HP gives 0.4.
        pgb_HP.Value = iHealth / float.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
        // Death stops tweens and every coroutine (queued follow-ups, knockbacks, dust) before the
        // die transition runs its side effects.
        if (iHealth <= 0)
        {
            iTween.Stop(gameObject);
            StopAllCoroutines();
            Debug.Log("State ? : " + state);
            state = ANIMSTATE.die;
            tTargetable.enabled = true;
            fDisAppearTime = 0;
            go_HitEffect.SetActive(true);
            SoundPlayManager.playClip(source_Effect, clip_Die[UnityEngine.Random.Range(0, clip_Die.Length)]);
        }
        else
        {
            // Only positive damage flashes red; zero and negative take the heal branch.
            if (damage > 0)
            {
                go_HitEffect.SetActive(true);
                SoundPlayManager.playClip(source_Effect, clip_Hit[UnityEngine.Random.Range(0, clip_Hit.Length)]);
                StartCoroutine("HitAction");
            }
            else
            {
                // Turning the effect off and on restarts it even if it was still showing.
                go_HealEffect.SetActive(false);
                go_HealEffect.SetActive(true);
                go_HealEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "heal001", false);
            }
        }
    }

	/// <summary>
	/// Multiplies every clip's fps by slowSpeed and stores it in fFreeze for Walk; ignored while
	/// already slowed or dead.
	/// </summary>
	public void SlowStart(float slowSpeed)
	{
		if(isFreezing == false)
		{
			if(_state == ANIMSTATE.die)
			{
				return;
			}
			isFreezing = true;
			fFreeze = slowSpeed;
		
			// Multiplied in place, so correct restoring relies on SlowEnd copying from fOriginFps
			// rather than dividing.
			for (int i = 0; i < boneAnim.GetClipCount(); i++)
			{
				boneAnim[i].fps *= fFreeze;
			}
		}
	}

	/// <summary>
	/// Restores the fps recorded in Start and resets movement to full speed; safe to call when no
	/// slow is active.
	/// </summary>
	public void SlowEnd()
	{
		for (int i = 0; i < boneAnim.GetClipCount(); i++)
		{
			boneAnim[i].fps = fOriginFps[i];
		}

		fFreeze = 1;
		isFreezing = false;
	}

	/// <summary>
	/// Flashes the unit red for 0.05 s, then back to white; the BoneAnimation path keeps
	/// updateColors on one more frame so the white is applied.
	/// </summary>
	IEnumerator HitAction()
	{
		if(SpineBoneAnim == null)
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
			SpineBoneAnim.Skeleton.SetColor(Color.red);

			yield return new WaitForSeconds(0.05f);
			SpineBoneAnim.Skeleton.SetColor(Color.white);
			yield return null;
		}
    }

	/// <summary>
	/// Waits for the current clip's length, then plays nextClipName and moves to nextState; the
	/// setter stops this by name on every state change.
	/// </summary>
	public virtual IEnumerator WaitForQueued(QueuedPlay next)
	{
		float time = boneAnim[next.currentClipName].length;
		// Attack-like clips set the attack cooldown to the data delay plus the clip length, e.g.
		// delay 1.5 and length 0.8 give 2.3 s.
		if (next.currentClipName == "Attack" || next.currentClipName == "Spear" || next.currentClipName == "Heal" || next.currentClipName == "Shot")
		{
			fAttackdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataAttackdelayTime)) + time;
		}
		else if (next.currentClipName == "Arrow")
		{
			fArrowdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataAttackdelayTime)) + time;
		}
		
		// Setting nextState here goes through the setter, which starts that state's own clip or
		// follow-up.
		yield return new WaitForSeconds(time);
		boneAnim.Play(next.nextClipName);
		state = next.nextState;
	}

	/// <summary>
	/// Spine version: the wait is the duration of the animation now playing, looked up by its name.
	/// </summary>
	public virtual IEnumerator SpineWaitForQueued(SpineQueuedPlay next)
    {
		Debug.Log("SpineBoneAnim.AnimationName : " + SpineBoneAnim.AnimationName);
		// Reads whatever animation is current when the coroutine starts, so the setter must set
		// the clip before starting this.
		float time = SpineBoneAnim.skeleton.data.FindAnimation(SpineBoneAnim.AnimationName).duration;
		if (next.currentClipName == "Attack" || next.currentClipName == "Spear" || next.currentClipName == "Heal")
		{
			fAttackdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataAttackdelayTime)) + time;
		}
		else if (next.currentClipName == "Shot" || next.currentClipName == "Arrow" || next.currentClipName == FindSpineAnim("Get Freez") || next.currentClipName == "Freez" || next.currentClipName == "attack2")
		{
			fArrowdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataAttackdelayTime)) + time;
		}
		else
		{
			fArrowdelayTime = float.Parse(TextMeshExtension.Descryption(mData.dataAttackdelayTime)) + time;
		}

		// After the wait the follow-up clip loops on track 0 and the follow-up state is applied
		// through the setter.
		yield return new WaitForSeconds(time);

		SpineBoneAnim.state.SetAnimation(0, next.nextClipName, true);

		state = next.nextState;
    }

	/// <summary>
	/// Re-enables the bone animation and its renderer after OffRender and restores fps unless a
	/// slow is active; the colour reset restarts either way.
	/// </summary>
	public void OnRender()
	{
		if(SpineBoneAnim == null)
		{
			boneAnim.enabled = true;
			boneAnim.GetComponent<Animation>().enabled = true;
			boneAnim.GetComponent<Renderer>().enabled = true;
			// While slowed the reduced fps is kept so the slow is not lost.
			if (!isFreezing)
			{
				for (int i = 0; i < boneAnim.GetClipCount(); i++)
				{
					boneAnim[i].fps = fOriginFps[i];
				}
			}		
		}

		StopCoroutine("OnColor");
		StartCoroutine("OnColor");

	}

	/// <summary>
	/// Resets the unit to opaque white; the bone mesh colour is pushed for one frame with
	/// updateColors on.
	/// </summary>
	IEnumerator OnColor()
	{
		if(SpineBoneAnim != null)
		{
			SpineBoneAnim.Skeleton.a = 1;
		}
		boneAnim.updateColors = true;
		boneAnim.SetMeshColor(Color.white);
		yield return null;
		boneAnim.updateColors = false;
	}

	/// <summary>
	/// Hides the unit and stops its bone animation; Update then applies attack damage without
	/// collider events.
	/// </summary>
	public void OffRender()
	{
		boneAnim.enabled = false;
		boneAnim.GetComponent<Animation>().enabled = false;
		boneAnim.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Pushes the unit 5 units right over two legs of about 0.25 s each, then returns it to walk;
	/// it does not start on a dead or tornado-held unit.
	/// </summary>
	public virtual IEnumerator KnockBack()
	{
		if (_state == ANIMSTATE.die || isTornado)
			yield break;
		
		state = ANIMSTATE.knockback;
		

		float timer = 0;

		if (SpineKnockBack != null)
		{
			SpineKnockBack.gameObject.SetActive(true);
			if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
			{
				SpineBoneAnim.state.SetAnimation(0, "Hit", false);
			}
			else
			{
				SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
			}
		}
		
		Vector3 startPos = tMyTrans.position;
		Vector3 endPos = startPos;
		endPos.x += 5;
		
		// timer grows by 4 per second, so each leg takes about 0.25 s; a tornado starting mid-way
		// ends the loop.
		while(timer < 1f && !isTornado)
		{
			yield return null;
			timer += Time.deltaTime*4;
			Vector3 xMoving = Vector3.zero;
			xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
			xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}
		
		timer = 0f;
		
		// The return leg goes from endPos to startPos + 5, which is endPos's x, so x stays pushed
		// back while y returns to the start.
		while(timer < 1f && !isTornado)
		{
			yield return null;
			timer += Time.deltaTime*4;
			Vector3 xMoving = Vector3.zero;
			xMoving.x = Mathf.Lerp(endPos.x, startPos.x+5, timer);
			xMoving.y = Mathf.Lerp(endPos.y, startPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}

		if (SpineKnockBack != null)
		{
			SpineKnockBack.gameObject.SetActive(false);
		}
		
		if (_state != ANIMSTATE.die)
			state = ANIMSTATE.walk;

	}

	/// <summary>
	/// Lifts the unit onto the tornado transform and spins it until Skill_Tornado.onComplete calls
	/// TornadoOff.
	/// </summary>
	public virtual IEnumerator TornadoOn(Transform tor)
	{
		// This exits if the enemy is dead. Other calls re-enter the
		// tornado and subscribe again.
		if (_state == ANIMSTATE.die)
			yield break;
		
		// The tornado state makes Update skip walking and attacking.
		state = ANIMSTATE.tornado;
		isTornado = true;
		// Subscribed here and removed in TornadoOff.
		Skill_Tornado.onComplete += TornadoOff;
		
		// Assigning parent keeps the world position; the next lines then move it to a fixed spot
		// on the tornado.
		tMyTrans.parent = tor;
		
		// Sits 8 units above the tornado's origin and 1 unit toward the camera.
		Vector3 localPoint = new Vector3(0f, 8f, -1f);
		Vector3 offsetPoint = tMyTrans.localPosition;
		vOriginPosition = offsetPoint;
		tMyTrans.localPosition = localPoint;
		
		
		// A looping 360° spin every 0.2 s around y; TornadoOff stops it with iTween.Stop.
		iTween.RotateAdd(gameObject, iTween.Hash("y", 360f, "time", 0.2f, "easeType", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
	}
	


	/// <summary>
	/// Releases the unit: stops spins, clears rotation, puts the saved local position back and
	/// returns it to the shared enemy parent.
	/// </summary>
	public virtual void TornadoOff()
	{
		isTornado = false;
		iTween.Stop(gameObject);
		tMyTrans.rotation = Quaternion.identity;
		
		// The saved local position is only written back while the unit is still under a different
		// parent.
		if (tMyTrans.parent != MonoSingleton<GameInterface>.inst.managerEnemyRespawner.parent_Enemy)
		{
			tMyTrans.localPosition = vOriginPosition;
		}
		
		tMyTrans.parent = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.parent_Enemy;
		
		if (_state != ANIMSTATE.die)
			state = ANIMSTATE.walk;
		// Unsubscribing keeps a later tornado's completion from calling this again.
		Skill_Tornado.onComplete -= TornadoOff;
	}

	/// <summary>
	/// Bounces the unit 8 units up over 0.2 s and back down over 0.4 s, then returns to walk unless
	/// it died meanwhile.
	/// </summary>
	public virtual IEnumerator Updown()
	{
		if (_state == ANIMSTATE.die)
			yield break;
		
		float y = tMyTrans.position.y;
		
		// Tweens only y; x and z are left to other movement.
		iTween.MoveTo(gameObject, iTween.Hash("y", y + 8f, "time", 0.2f, "easeType", iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.2f);
		
		iTween.MoveTo(gameObject, iTween.Hash("y", y, "time", 0.4f, "easeType", iTween.EaseType.easeOutCubic));
		
		yield return new WaitForSeconds(0.4f);
		
		if (_state != ANIMSTATE.die)
			state = ANIMSTATE.walk;

	}

	/// <summary>
	/// Plain method wrapper over the state setter, usable where a method is needed.
	/// </summary>
	public void SetState(ANIMSTATE _s)
	{
		state = _s;
	}

	/// <summary>
	/// Returns the name if the skeleton has it, otherwise the name without spaces, e.g. "Get Hit"
	/// becomes "GetHit"; the stripped name is not checked.
	/// </summary>
	public string FindSpineAnim(string _animName)
	{
		if (SpineBoneAnim.skeleton.data.FindAnimation(_animName) == null)
		{
			return _animName.Replace(" ", string.Empty);
		}
		else
		{
			return _animName;
		}
	}

	/// <summary>
	/// Returns the first name if the skeleton has it, otherwise the given fallback.
	/// </summary>
	public string FindSpineAnimCheck(string _animName, string _changeAnimName)
	{
		if (SpineBoneAnim.skeleton.data.FindAnimation(_animName) == null)
		{
			return _changeAnimName;
		}
		else
		{
			return _animName;
		}
	}

	/// <summary>
	/// Spawns dust puffs while walking; Walk starts it and every non-walking path stops it.
	/// </summary>
	public virtual IEnumerator MoveDustShow()
	{
		while (true)
		{
			if (pf_Dust.Length == 0)
			{
				yield break;
			}


			// Each idle dust puff is detached and played, 0.2 s apart. When every puff is active
			// the loop waits a frame and checks again until one frees up.
			foreach (SkeletonAnimation dust in pf_Dust)
			{
				if (!dust.gameObject.activeSelf)
				{
					dust.gameObject.SetActive(true);
					// Unparented so the puff stays where it was spawned while the unit walks on.
					dust.transform.parent = null;
					dust.state.SetAnimation(0, "animation", false);
					yield return new WaitForSeconds(0.2f);
				}
			}
			yield return null;
		}



	}

	/// <summary>
	/// Same as KnockBack but the push is 2 units and the return leg ends at startPos, so the net
	/// move is zero.
	/// </summary>
	public virtual IEnumerator KnockBackBird()
	{
		if (_state == ANIMSTATE.die || isTornado)
			yield break;

		state = ANIMSTATE.knockback;


		float timer = 0;

		if (SpineKnockBack != null)
		{
			SpineKnockBack.gameObject.SetActive(true);
			if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
			{
				SpineBoneAnim.state.SetAnimation(0, "Hit", false);
			}
			else
			{
				SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
			}
		}

		Vector3 startPos = tMyTrans.position;
		Vector3 endPos = startPos;
		// A 2-unit push, shorter than KnockBack's 5.
		endPos.x += 2;

		while (timer < 1f && !isTornado)
		{
			yield return null;
			timer += Time.deltaTime * 4;
			Vector3 xMoving = Vector3.zero;
			xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
			xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}

		timer = 0f;

		while (timer < 1f && !isTornado)
		{
			yield return null;
			timer += Time.deltaTime * 4;

			Vector3 xMoving = Vector3.zero;
			// Returns exactly to the start, unlike the other two knockbacks.
			xMoving.x = Mathf.Lerp(endPos.x, startPos.x, timer);
			xMoving.y = Mathf.Lerp(endPos.y, startPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}

		if (SpineKnockBack != null)
		{
			SpineKnockBack.gameObject.SetActive(false);
		}

		if (_state != ANIMSTATE.die)
			state = ANIMSTATE.walk;

	}

	/// <summary>
	/// Same two-leg knockback with a 10-unit push.
	/// </summary>
	public virtual IEnumerator AngryKnockBack()
	{
		if (_state == ANIMSTATE.die || isTornado)
			yield break;

		state = ANIMSTATE.knockback;


		float timer = 0;

		if (SpineKnockBack != null)
		{
			SpineKnockBack.gameObject.SetActive(true);
			if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
			{
				SpineBoneAnim.state.SetAnimation(0, "Hit", false);
			}
			else
			{
				SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
			}
		}

		Vector3 startPos = tMyTrans.position;
		Vector3 endPos = startPos;
		// Out 10 units; the return leg ends at startPos + 5, so the net push is 5.
		endPos.x += 10;

		while (timer < 1f && !isTornado)
		{
			yield return null;
			timer += Time.deltaTime * 4;
			Vector3 xMoving = Vector3.zero;
			xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
			xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}

		timer = 0f;

		while (timer < 1f && !isTornado)
		{
			yield return null;
			timer += Time.deltaTime * 4;
			Vector3 xMoving = Vector3.zero;
			xMoving.x = Mathf.Lerp(endPos.x, startPos.x + 5, timer);
			xMoving.y = Mathf.Lerp(endPos.y, startPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}

		if (SpineKnockBack != null)
		{
			SpineKnockBack.gameObject.SetActive(false);
		}

		if (_state != ANIMSTATE.die)
			state = ANIMSTATE.walk;

	}

	/// <summary>
	/// Seconds of freeze accumulated by Freez; reset at its start.
	/// </summary>
	float freezTime = 0;

	/// <summary>
	/// Plays the freeze clip, waits about 5 seconds of scaled time, then writes idle straight into
	/// _state without changing the clip.
	/// </summary>
	IEnumerator Freez()
	{
		freezTime = 0;
		if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
		{
			SpineBoneAnim.state.SetAnimation(0, "Freez", false);
		}
		else
		{
			SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Freez"), false);
		}
		// Each step adds deltaTime * timeScale, so at timeScale 1 the loop ends after about 5 s,
		// and at timeScale 0 it adds nothing.
		while(freezTime < 5)
		{
			float time = Time.deltaTime * Time.timeScale;
			freezTime += time;
			yield return new WaitForSeconds(time);
		}

		// Writing the backing field keeps the setter from stopping queued coroutines or switching
		// clips.
		_state = ANIMSTATE.idle;
	}

	/// <summary>
	/// Damage path for freezing hits: same HP rules as Hit, plus a hit clip, a freeze sound and a
	/// Freez coroutine on survival.
	/// </summary>
	public void HitFreez(int damage)
	{
		if (_state == ANIMSTATE.die)
		{
			return;
		}
		int iHealth = int.Parse(iHP);
		iHealth -= damage;
		if (iHealth > int.Parse(TextMeshExtension.Descryption(mData.dataMaxHP)))
		{
			iHealth = int.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
		}
		iHP = iHealth.ToString();


		// Writing _state directly skips the setter's animation and cancels no queued coroutine.
		// Like Hit, this returns early for an enemy that is already dead.
		_state = ANIMSTATE.knockback;
		// Unlike Hit, this always plays a Spine clip, so it needs SpineBoneAnim set.
		if (strType == TextMeshExtension.Encryption("SkelArcher_08") || strType == TextMeshExtension.Encryption("SkelArcher_09") || strType == TextMeshExtension.Encryption("Skeleton_Healer"))
		{
			SpineBoneAnim.state.SetAnimation(0, "Hit", false);
		}
		else
		{
			SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
		}
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.FREEZ);
		MonoSingleton<DamageLabelManager>.inst.HitEvent(damage, pgb_HP.transform.position);

		pgb_HP.gameObject.SetActive(true);
		pgb_HP.GetComponent<HpViewer>().OnView();
		pgb_HP.Value = iHealth / float.Parse(TextMeshExtension.Descryption(mData.dataMaxHP));
		if (iHealth <= 0)
		{
			iTween.Stop(gameObject);

			StopAllCoroutines();

			state = ANIMSTATE.die;
			tTargetable.enabled = true;
			fDisAppearTime = 0;
			go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(source_Effect, clip_Die[UnityEngine.Random.Range(0, clip_Die.Length)]);
		}
		else
		{
			if (damage > 0)
			{
				go_HitEffect.SetActive(true);
				SoundPlayManager.playClip(source_Effect, clip_Hit[UnityEngine.Random.Range(0, clip_Hit.Length)]);
				StartCoroutine("HitAction");
				// The freeze runs in parallel with the red flash; the heal branch starts it too.
				StartCoroutine("Freez");
			}
			else
			{
				go_HealEffect.SetActive(false);
				go_HealEffect.SetActive(true);
				go_HealEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "animation", false);
				StartCoroutine("Freez");
			}

		}
	}
}
