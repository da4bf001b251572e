/*
 * Drives one enemy archer unit: it walks left from a respawn point, stops and fires arrows when
 * its TargetTracker has targets, and takes damage, healing, slows, freezes, knockbacks, tornado
 * lifts and a death fade. Each unit renders either through a SmoothMoves BoneAnimation or, when
 * SpineBoneAnim is set, through a Spine skeleton, and most methods branch on that choice. The
 * state property is the hub: setting a new ANIMSTATE picks the animation, starts the queued return
 * to delay after an attack, and on die removes the unit from EnemyCheck, drops items and ends
 * slows. Update reads that state each frame to move, count down the attack cooldown and fade out,
 * while the hit and knockback coroutines set state back to walk when they finish.
 */
using UnityEngine;
using System.Collections;
using TargetPro;
using Spine.Unity;

public class SkelArcherData : MonoBehaviour {
	
	/// <summary>
	/// Target picked by CheckNearEnemy just before entering arrow; both arrow firing paths shoot at
	/// it.
	/// </summary>
	[HideInInspector]
	public Transform tAttackTarget;

	/// <summary>
	/// Lerp factor for the death fade; Hit and HitFreez reset it to 0 on death and Update adds 0.1
	/// per second.
	/// </summary>
	[HideInInspector]
	public float fDisAppearTime;

	/// <summary>
	/// Replaced in Awake by the stats for strType; its fields are read through Descryption() before
	/// parsing.
	/// </summary>
	public EnemyData mData = new EnemyData();
	
	public enum ANIMSTATE {idle, walk, arrow, delay, updown, knockback, tornado, freeze, die}
	/// <summary>
	/// Backing field; the state property only reacts when the value changes.
	/// </summary>
	[HideInInspector]
	public ANIMSTATE _state = ANIMSTATE.walk;

	/// <summary>
	/// Current HP held as a decimal string; Init sets it from the max HP, and Hit and HitFreez
	/// parse, change and write it back.
	/// </summary>
	public string iHP;
	/// <summary>
	/// Seconds left before the next shot; Update counts it down and only starts an attack once it
	/// is at or below zero.
	/// </summary>
	protected float fArrowdelayTime;
	
	public SmoothMoves.BoneAnimation boneAnim;
	
	public TargetTracker tTracker;
	public GameObject go_HealEffect;
	public tk2dUIProgressBar pgb_HP;
	public Transform tMyTrans;
	public string strType;
	
	public Targetable tTargetable;
	
	public GameObject go_HitEffect;
	public EnemyArrow weapawn_Arrow;
	
	public AudioClip[] clip_Arrow;
	public AudioClip[] clip_Hit;
	public AudioClip[] clip_Die;

	[HideInInspector]
	public AudioSource source_Effect;
	
	public float fMoveSpeed = 1f;
	
	public float fDeadLine = -36f;
	
	/// <summary>
	/// Only the field itself is kept from this default: Init picks y at random, derives z from y
	/// and takes x from the respawner.
	/// </summary>
	public Vector3 respawnPosition = new Vector3(260f, 0f, 0f);
	/// <summary>
	/// Update copies the current x and y into this each frame of death, so only z = 40 changes.
	/// </summary>
	protected Vector3 diePosition = new Vector3(0f, 0f, 40f);
	/// <summary>
	/// Fade target for the death fade: white with zero alpha.
	/// </summary>
	public Color outColor = new Color(1f, 1f, 1f, 0f);
	
	
	/// <summary>
	/// True while SlowStart's fps scaling is in force; it keeps a second slow from compounding and
	/// keeps OnRender from undoing the slow.
	/// </summary>
	public bool isFreezing = false;
	/// <summary>
	/// Speed factor from SlowStart, 1 when not slowed; Walk multiplies its step by it.
	/// </summary>
	public float fFreeze = 1f;
	/// <summary>
	/// Legacy clip fps after Start's frameSpeed scaling, indexed like the clips; SlowEnd and
	/// OnRender restore from it.
	/// </summary>
	public float[] fOriginFps;
	
	/// <summary>
	/// True between TornadoOn and TornadoOff; the knockback coroutines refuse to start, or stop
	/// moving, while it is set.
	/// </summary>
	private bool isTornado = false;
	/// <summary>
	/// Local position before the tornado lifted the unit, restored by TornadoOff.
	/// </summary>
	private Vector3 vOriginPosition;
	
	public Spine.Unity.SkeletonAnimation SpineBoneAnim;
	
	public Spine.Unity.SkeletonAnimation[] pf_Dust;
	public Vector3 dustPosition;
	public Spine.Unity.SkeletonAnimation SpineKnockBack;
	
	/// <summary>
	/// Built in Start: after the legacy Arrow clip, play Idle and enter delay.
	/// </summary>
	public QueuedPlay arrowNext;
	public SpineQueuedPlay spineArrowNext;
	
	/// <summary>
	/// Scaled seconds counted by Freez.
	/// </summary>
	private float freezTime;
	
	/// <summary>
	/// Handle of the running MoveDustShow; null means no dust loop, and each place that stops the
	/// loop clears it so Walk can restart it.
	/// </summary>
	public Coroutine coMoveDust = null;
	
	/// <summary>
	/// Setting a new value stops any pending queued return from an earlier attack, then plays the
	/// matching animation; setting the current value does nothing. On die it also removes the unit
	/// from EnemyCheck, lowers the wave gauge, rolls the item drop and restores normal speed.
	/// </summary>
	public ANIMSTATE state
	{
		get
		{
			return _state;
		}
		set
		{
			if(_state != value) {
				_state = value;
				// Without this, a queued return still waiting on an interrupted attack would later
				// force the unit into delay.
				StopCoroutine("WaitForQueued");
				StopCoroutine("SpineWaitForQueued");
				if(SpineBoneAnim == null){
					// The legacy branch has no freeze case, so freeze leaves the current clip
					// playing.
					switch(_state){
						case ANIMSTATE.idle:
							boneAnim.CrossFade("Idle");
							break;
						case ANIMSTATE.walk:
							boneAnim.CrossFade("Walk");
							break;
						case ANIMSTATE.arrow:
							boneAnim.CrossFade("Arrow");
							// WaitForQueued sets the attack cooldown, then returns the unit to
							// Idle and the delay state when the clip ends.
							StartCoroutine("WaitForQueued", arrowNext);
							break;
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
				}else{
					switch(_state){
						case ANIMSTATE.idle:
							SpineBoneAnim.state.SetAnimation(0, "Idle", true);
							break;
						case ANIMSTATE.walk:
							SpineBoneAnim.state.SetAnimation(0, "Walk", true);
							break;
						case ANIMSTATE.arrow:
							// Three types, matched against the Encryption() result of their names,
							// use differently named attack animations; all others use Attack.
							if(strType == "SkelArcher_08".Encryption() || strType == "SkelArcher_09".Encryption()) {
								SpineBoneAnim.state.SetAnimation(0, "Attack-2", false);
							}else if(strType == "Skeleton_Healer".Encryption()){
								SpineBoneAnim.state.SetAnimation(0, "Attack-1", false);
							}else{
								SpineBoneAnim.state.SetAnimation(0, "Attack", false);
							}
							StartCoroutine("SpineWaitForQueued", spineArrowNext);	
							break;
						case ANIMSTATE.die:
							MonoSingleton<EnemyCheck>.inst.DeleteUnit(tMyTrans);
							WaveGauge.GaugeDown();
							ItemDrop();
							SlowEnd();
							// Falls back to Idle when the skeleton has no Death animation.
							SpineBoneAnim.state.SetAnimation(0, FindSpineAnimCheck("Death","Idle"), false);	
							break;
						case ANIMSTATE.knockback:
							// The same three types use Hit; others use Get Hit or, if the skeleton
							// lacks it, GetHit through FindSpineAnim.
							if(strType == "SkelArcher_08".Encryption() || strType == "SkelArcher_09".Encryption() || strType == "Skeleton_Healer".Encryption()) {
								SpineBoneAnim.state.SetAnimation(0, "Hit", false);	
							}else{
								SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
							}
							break;
						case ANIMSTATE.updown:
							if(strType == "SkelArcher_08".Encryption() || strType == "SkelArcher_09".Encryption() || strType == "Skeleton_Healer".Encryption()) {
								SpineBoneAnim.state.SetAnimation(0, "Hit", false);	
							}else{
								SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
							}
							break;
						case ANIMSTATE.tornado:
							if(strType == "SkelArcher_08".Encryption() || strType == "SkelArcher_09".Encryption() || strType == "Skeleton_Healer".Encryption()) {
								SpineBoneAnim.state.SetAnimation(0, "Hit", false);	
							}else{
								SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
							}
							break;
						case ANIMSTATE.delay:
							SpineBoneAnim.state.SetAnimation(0, "Idle", true);
							break;
						case ANIMSTATE.freeze:
							if(strType == "SkelArcher_08".Encryption() || strType == "SkelArcher_09".Encryption() || strType == "Skeleton_Healer".Encryption()) {
								SpineBoneAnim.state.SetAnimation(0, "Freez", false);	
							}else{
								SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Freez"), false);
							}
							break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns the name unchanged when the skeleton has that animation, otherwise the name with its
	/// spaces removed, so Get Hit becomes GetHit; the returned name is not checked again.
	/// </summary>
	public string FindSpineAnim(string _animName){
		if(SpineBoneAnim.skeleton.data.FindAnimation(_animName) == null){
			return _animName.Replace(" ", string.Empty);		
		}else{
			return _animName;
		}
	}
	/// <summary>
	/// Returns _animName when the skeleton has it, otherwise _changeAnimName without checking it.
	/// </summary>
	public string FindSpineAnimCheck(string _animName, string _changeAnimName){
		if(SpineBoneAnim.skeleton.data.FindAnimation(_animName) == null){
			return _changeAnimName;		
		}else{
			return _animName;
		}
	}
	// Use this for initialization
	public virtual void Start () {
		// Each legacy clip's fps is scaled once by the global frame speed before the values are
		// recorded, so later restores keep that scaling; e.g. 30 fps with frameSpeed 1.5 stores
		// 45.
		int animCount = boneAnim.GetClipCount();
		for(int i=0 ; i<animCount ; ++i) {
			boneAnim[i].fps *= MonoSingleton<GameDataManager>.inst.Fps.frameSpeed;
		}
		fOriginFps = new float[animCount];
		for(int i=0 ; i<fOriginFps.Length ; ++i) {
			fOriginFps[i] = boneAnim[i].fps;
		}
		if(SpineBoneAnim == null){
			arrowNext = new QueuedPlay("Arrow", "Idle", ANIMSTATE.delay);
		}else{
			spineArrowNext = new SpineQueuedPlay("Arrow", "Idle", ANIMSTATE.delay);
			// Spine has no SmoothMoves trigger, so the shot fires when an Attack or Attack-2
			// animation starts; Attack-1, used by the healer type, fires nothing here.
			SpineBoneAnim.state.Start += (Spine.TrackEntry a) =>
			{
				if(SpineBoneAnim.AnimationName == "Attack"){
					SpineFindTarget(AttackType.Attack);
				}
				if(SpineBoneAnim.AnimationName == "Attack-2"){
					SpineFindTarget(AttackType.Attack);
				}
			};
		}
		
	}
	
	/// <summary>
	/// Unity runs this before OnEnable, so tMyTrans, the audio source and mData exist before the
	/// first Init.
	/// </summary>
	public virtual void Awake() {
		if(tMyTrans == null) {
			tMyTrans = transform;
		}

		if(source_Effect == null) {
			source_Effect = gameObject.AddComponent<AudioSource>();
			source_Effect.loop = false;
			source_Effect.playOnAwake = false;
		}
		
		mData = EnemyStats.GetCharacterData(strType);
	}
	
	/// <summary>
	/// Each enable, including reuse of a pooled object, re-registers the unit with EnemyCheck and
	/// the volume manager and resets it through Init.
	/// </summary>
	public virtual void OnEnable() {
		tTargetable.enabled = true;

		VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
		MonoSingleton<EnemyCheck>.inst.AddUnit(tMyTrans);

		boneAnim.RegisterUserTriggerDelegate(FindTarget);
		
		Init();
	}
	
	public virtual void Init() {
		StopCoroutine("MoveDustShow");
		coMoveDust = null;

		// y is drawn from -13 to -11.5 and z follows it, with a base of 2 above y = -12 and -2
		// below. E.g. y = -11.8 gives z = 2 + 0.1 × (-10.8) = 0.92; y = -12.5 gives z = -2 + 0.1 ×
		// (-11.5) = -3.15.
		respawnPosition.y = UnityEngine.Random.Range(-13f, -11.5f);
		if(respawnPosition.y > -12f) {
			respawnPosition.z = 2f+0.1f*(respawnPosition.y+1f);
		}else {
			respawnPosition.z = -2f+0.1f*(respawnPosition.y+1f);
		}
		respawnPosition.x = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.respawnPosition.x;
		tMyTrans.position = respawnPosition;
		
		iHP = mData.dataMaxHP.Descryption();
		
		pgb_HP.Value = 1;

		// Setting idle then walk forces the Walk cross-fade even when state is already walk, since
		// the setter ignores unchanged values. Spine units keep their current state here.
		if(SpineBoneAnim == null){
			state = ANIMSTATE.idle;
			state = ANIMSTATE.walk;
		}
		isFreezing = false;
		fFreeze = 1f;

		// OnColor sets the legacy mesh back to white, clearing a hit flash or death fade.
		StartCoroutine("OnColor");
	}
	
	/// <summary>
	/// A dead unit was already removed from EnemyCheck by the die transition, so removal here is
	/// only for units disabled with HP left.
	/// </summary>
	public virtual void OnDisable() {
		boneAnim.UnregisterUserTriggerDelegate(FindTarget);
		if(int.Parse(iHP) > 0 && MonoSingleton<EnemyCheck>.inst != null) {
			MonoSingleton<EnemyCheck>.inst.DeleteUnit(tMyTrans);
		}
		boneAnim.enabled = false;
		boneAnim.GetComponent<Animation>().enabled = false;

		VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
	}
	
	public virtual void ItemDrop() {
		Vector3 temp = tMyTrans.position;
		temp.y = respawnPosition.y;
		
		
		// The clear prize is held in encoded form, so it is decoded, raised by 2 and encoded
		// again.
		MonoSingleton<GameDataManager>.inst.clearPrize = (int.Parse(MonoSingleton<GameDataManager>.inst.clearPrize.Descryption()) + 2).ToString().Encryption();



		// Integer Random.Range excludes 101, giving 0 to 100: an item drops for 40 of 101 values,
		// and money is chosen for 50 of 101 of those. In the DRAGON level both branches drop
		// points.
		if(UnityEngine.Random.Range(0, 101) < 40) {
			if(UnityEngine.Random.Range(0, 101) < 50) {
				if(UnityEngine.Application.loadedLevelName != "DRAGON") {
					MonoSingleton<GameInterface>.inst.managerEnemyRespawner.rc_Money.nextFree.GetComponent<ItemManager>().DropItem(temp, mData.dataPoint.Descryption());
				}else{
					MonoSingleton<GameInterface>.inst.managerEnemyRespawner.rc_Point.nextFree.GetComponent<ItemManager>().DropItem(temp, mData.dataPoint.Descryption());
				}
			}else{
				MonoSingleton<GameInterface>.inst.managerEnemyRespawner.rc_Point.nextFree.GetComponent<ItemManager>().DropItem(temp, mData.dataPoint.Descryption());
			}
		}
	}
	
	public virtual void Update () {
		// Knockback, tornado and freeze are driven by their own coroutines, so Update neither
		// moves nor attacks in them and stops the dust trail.
		if(Time.timeScale == 0 || _state == ANIMSTATE.knockback || _state == ANIMSTATE.tornado || _state == ANIMSTATE.freeze){
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
			return;
		}
		// Outside play, living units stand idle.
		if(MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die){
			state = ANIMSTATE.idle;
			return;
		}
		if(SpineBoneAnim != null) {
			// A new random Spine playback speed from 0.9 to 1.1 each frame.
			SpineBoneAnim.state.TimeScale = Random.Range(0.9f, 1.1f);
		}
		
		// The dying unit is pinned at z = 40 with its HP bar hidden while the color fades; the
		// legacy mesh waits for its Die clip to end first. fDisAppearTime is the lerp factor and
		// keeps growing, so the fade speeds up; at alpha 0.01 or less the object is disabled,
		// which runs OnDisable.
		if(_state == ANIMSTATE.die){
			StopCoroutine("MoveDustShow");
			coMoveDust = null;
			diePosition.x = tMyTrans.position.x;
			diePosition.y = tMyTrans.position.y;
			tMyTrans.position = diePosition;
			pgb_HP.gameObject.SetActive(false);
			if(SpineBoneAnim == null){
				if(boneAnim.isPlaying == false) {
					boneAnim.updateColors = true;
					fDisAppearTime += Time.deltaTime*0.1f;
					boneAnim.mMeshColor = Color.Lerp(boneAnim.mMeshColor, outColor, fDisAppearTime);
					if(boneAnim.mMeshColor.a <= 0.01f) {
						boneAnim.updateColors = false;
						gameObject.SetActive(false);
					}
				}
			}else{
				fDisAppearTime += Time.deltaTime*0.1f;
				SpineBoneAnim.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
				if(SpineBoneAnim.Skeleton.a <= 0.01f){
					gameObject.SetActive(false);
				}
			}
		}else if(MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose) {
			;
		}else{
			// With no targets and no attack playing, walk; with targets, stand idle between shots.
			// An arrow state is left alone so its queued return ends it.
			if(tTracker.targets.Count == 0 && _state != ANIMSTATE.arrow) {
				state = ANIMSTATE.walk;
				Walk();
			}else{
				if(_state != ANIMSTATE.arrow) {
					StopCoroutine("MoveDustShow");
					coMoveDust = null;
				 	state = ANIMSTATE.idle;
				}
			}
			// The cooldown counts down every frame, including while the attack plays; at zero with
			// a target present the unit aims at CheckNearEnemy's pick and attacks.
			if(fArrowdelayTime > 0) {
				fArrowdelayTime -= Time.deltaTime;
			}else {
				if(tTracker.targets.Count > 0){
					tAttackTarget = CheckNearEnemy();
					state = ANIMSTATE.arrow;
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the dust loop once, then moves left a fixed step per call scaled by speed, slow
	/// factor, global move speed and time scale, with no deltaTime factor. Past fDeadLine, -36 by
	/// default, the state becomes idle.
	/// </summary>
	public void Walk() {
		if(coMoveDust == null)
			coMoveDust = StartCoroutine("MoveDustShow");
			
		tMyTrans.Translate(Vector3.left*fMoveSpeed*fFreeze*MonoSingleton<GameDataManager>.inst.Fps.moveSpeed*Time.timeScale);
		if(tMyTrans.position.x < fDeadLine) {
			state = ANIMSTATE.idle;
		}
	}
	
	/// <summary>
	/// SmoothMoves user trigger; only a trigger tagged Arrow fires, playing a random arrow sound
	/// and shooting weapawn_Arrow at tAttackTarget with the decoded damage.
	/// </summary>
	public virtual void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent) {
		if(userTriggerEvent.tag == "Arrow") {
			SoundPlayManager.playClip(source_Effect, clip_Arrow[UnityEngine.Random.Range(0, clip_Arrow.Length)]);
			weapawn_Arrow.gameObject.SetActive(true);
			weapawn_Arrow.iDamage = mData.dataArrowDamage.Descryption();
			weapawn_Arrow.Shot(tAttackTarget);
		}
	}
	
	
	/// <summary>
	/// Picks the target with the smallest own x minus target x, that is the greatest target x; e.g.
	/// at x = 10 with targets at 4 and 7 the differences are 6 and 3, so the target at 7 wins.
	/// Update calls it only when the tracker has targets.
	/// </summary>
	public Transform CheckNearEnemy() {
		float fMinDistance = 100000f;
		int idx = 0;
		for(int i=0 ; i<tTracker.targets.Count ; ++i)
		{
			float distance = tMyTrans.position.x - tTracker.targets[i].transform.position.x;
			if(fMinDistance > distance){
				fMinDistance = distance;
				idx = i;
			}
		}
		return tTracker.targets[idx].transform;
	}
	
	
	public void Hit(int damage) {
		if(_state == ANIMSTATE.die)
			return;
		int temp = int.Parse(iHP);
		temp -= damage;
		// Negative damage heals, capped at max HP.
		if(temp > int.Parse(mData.dataMaxHP.Descryption())) {
			temp = int.Parse(mData.dataMaxHP.Descryption());
		}
		iHP = temp.ToString();
		MonoSingleton<DamageLabelManager>.inst.HitEvent(damage, pgb_HP.transform.position);
		
		pgb_HP.gameObject.SetActive(true);
		pgb_HP.GetComponent<HpViewer>().OnView();
		
		// E.g. max 200 and HP 150 hit for 30 gives 120 and a bar value of 0.6.
		pgb_HP.Value = temp/float.Parse(mData.dataMaxHP.Descryption());
		
		
		// On a lethal hit, tweens and every coroutine stop before the die transition, so queued
		// returns and knockbacks cannot set state again.
		if(temp <= 0){
			iTween.Stop(gameObject);
			StopAllCoroutines();
			state = ANIMSTATE.die;
			tTargetable.enabled = false;
			fDisAppearTime = 0f;
			go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(source_Effect, clip_Die[UnityEngine.Random.Range(0, clip_Die.Length)]);
		}else if(damage > 0){
			go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(source_Effect, clip_Hit[UnityEngine.Random.Range(0, clip_Hit.Length)]);
			
			StartCoroutine("HitAction");
		}else {
			go_HealEffect.SetActive(false);
			go_HealEffect.SetActive(true);
			go_HealEffect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "heal001", false);
		}
	}

	/// <summary>
	/// E.g. slowSpeed 0.5 halves each legacy clip's fps, 45 to 22.5, and Walk's step; refused while
	/// already slowed or dead.
	/// </summary>
	public void SlowStart(float slowSpeed) {
		if(isFreezing || _state == ANIMSTATE.die) {
			return;
		}

		isFreezing = true;
		fFreeze = slowSpeed;
		for(int i=0 ; i<boneAnim.GetClipCount() ; ++i) {
			boneAnim[i].fps *= fFreeze;
		}
	}

	/// <summary>
	/// Restores fps from fOriginFps, so it relies on Start having run.
	/// </summary>
	public void SlowEnd() {
		for(int i=0 ; i<boneAnim.GetClipCount() ; ++i) {
			boneAnim[i].fps = fOriginFps[i];
		}
		fFreeze = 1f;
		isFreezing = false;
	}
	
	/// <summary>
	/// A 0.05 s red flash, then white; the legacy mesh keeps updateColors on one more frame so the
	/// white is applied before it is switched off.
	/// </summary>
	IEnumerator HitAction() {
		if(SpineBoneAnim == null){
			boneAnim.updateColors = true;
			boneAnim.SetMeshColor(Color.red);
			yield return new WaitForSeconds(0.05f);
			boneAnim.SetMeshColor(Color.white);
			yield return null;

			boneAnim.updateColors = false;
		}else{
			SpineBoneAnim.skeleton.SetColor(Color.red);
			yield return new WaitForSeconds(0.05f);
			SpineBoneAnim.skeleton.SetColor(Color.white);
			yield return null;
		}
	}
	
	public virtual IEnumerator WaitForQueued(QueuedPlay next) {
		float time = boneAnim[next.currentClipName].length;
		if(next.currentClipName == "Arrow") {
			// The cooldown includes the clip length because Update counts it down from the moment
			// the attack starts, so the real wait begins when the clip ends.
			fArrowdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption()) + time;
		}
		yield return new WaitForSeconds(time);
		boneAnim.Play(next.nextClipName);
		state = next.nextState;
	}
	/// <summary>
	/// Describes one queued step: the clip being waited on, the clip to play next and the state to
	/// enter after it.
	/// </summary>
	public struct QueuedPlay {
		public string currentClipName;
		public string nextClipName;
		public ANIMSTATE nextState;
		
		public QueuedPlay(string _currentClipName, string _nextClipName, ANIMSTATE _nextState) {
			currentClipName = _currentClipName;
			nextClipName = _nextClipName;
			nextState = _nextState;
		}
	}
	/// <summary>
	/// Waits on the duration of the Spine animation playing when the coroutine starts, which is the
	/// attack the setter has just set.
	/// </summary>
	public virtual IEnumerator SpineWaitForQueued(SpineQueuedPlay next) {
		float time = SpineBoneAnim.skeleton.data.FindAnimation(SpineBoneAnim.AnimationName).duration;
		if(next.currentClipName == "Arrow") {
			fArrowdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption()) + time;
		}
		yield return new WaitForSeconds(time);
		// Loops nextClipName, then sets nextState; for delay the setter plays Idle again.
		SpineBoneAnim.state.SetAnimation(0, next.nextClipName, true);
		state = next.nextState;
	}
	public struct SpineQueuedPlay {
		public string currentClipName;
		public string nextClipName;
		public ANIMSTATE nextState;
		
		public SpineQueuedPlay(string _currentClipName, string _nextClipName, ANIMSTATE _nextState) {
			currentClipName = _currentClipName;
			nextClipName = _nextClipName;
			nextState = _nextState;
		}
	}
	/// <summary>
	/// Shows the legacy mesh again and restores fps unless a slow is active, so a slow survives
	/// hiding and showing. OnColor restarts in both cases.
	/// </summary>
	public void OnRender() {
		if(SpineBoneAnim == null){
			boneAnim.enabled = true;
			boneAnim.GetComponent<Animation>().enabled = true;
			boneAnim.GetComponent<Renderer>().enabled = true;
			
			if(isFreezing == false) {
				for(int i=0 ; i<boneAnim.GetClipCount() ; ++i) {
					boneAnim[i].fps = fOriginFps[i];
				}
			}
		}
		StopCoroutine("OnColor");
		StartCoroutine("OnColor");
	}

	/// <summary>
	/// Counts 5 seconds of scaled time, each step waiting the scaled frame time, then returns to
	/// walk.
	/// </summary>
	IEnumerator Freez() {
		freezTime = 0f;
		while(freezTime < 5f) {
			float time = Time.deltaTime * Time.timeScale;
			freezTime += time;
			yield return new WaitForSeconds(time);
		}
		state = ANIMSTATE.walk;
	}
	
	/// <summary>
	/// Same HP rules as Hit, but puts the unit in knockback and plays the freeze animation, which
	/// needs a Spine skeleton; knockback keeps Update from moving or attacking until Freez returns
	/// the unit to walk after 5 scaled seconds.
	/// </summary>
	public void HitFreez(int damage) {
		if(_state == ANIMSTATE.die)
			return;
		int temp = int.Parse(iHP);
		temp -= damage;
		if(temp > int.Parse(mData.dataMaxHP.Descryption())) {
			temp = int.Parse(mData.dataMaxHP.Descryption());
		}
		iHP = temp.ToString();
		// The setter plays the hit animation for this state; the lines below override it with the
		// freeze animation.
		state = ANIMSTATE.knockback;
		if(strType == "SkelArcher_08".Encryption() || strType == "SkelArcher_09".Encryption() || strType == "Skeleton_Healer".Encryption()) {
			SpineBoneAnim.state.SetAnimation(0, "Freez", false);
		}else{
			SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Freez"), false);
		}
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.FREEZ);
		MonoSingleton<DamageLabelManager>.inst.HitEvent(damage, pgb_HP.transform.position);
		
		pgb_HP.gameObject.SetActive(true);
		pgb_HP.GetComponent<HpViewer>().OnView();
		
		pgb_HP.Value = temp/float.Parse(mData.dataMaxHP.Descryption());
		
		
		// StopAllCoroutines runs here before any Freez is started, so a dead unit is never sent
		// back to walk.
		if(temp <= 0){
			iTween.Stop(gameObject);
			StopAllCoroutines();
			state = ANIMSTATE.die;
			tTargetable.enabled = false;
			fDisAppearTime = 0f;
			go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(source_Effect, clip_Die[UnityEngine.Random.Range(0, clip_Die.Length)]);
		}else if(damage > 0){
			go_HitEffect.SetActive(true);
			SoundPlayManager.playClip(source_Effect, clip_Hit[UnityEngine.Random.Range(0, clip_Hit.Length)]);
			
			StartCoroutine("HitAction");
			StartCoroutine("Freez");
		}else {
			go_HealEffect.SetActive(false);
			go_HealEffect.SetActive(true);
			go_HealEffect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "animation", false);
			StartCoroutine("Freez");
		}
	}
	
	/// <summary>
	/// Sets the legacy mesh to white, keeping updateColors on for one frame so the color is
	/// applied.
	/// </summary>
	IEnumerator OnColor() {
		boneAnim.updateColors = true;
		boneAnim.SetMeshColor(Color.white);
		yield return null;
		boneAnim.updateColors = false;
	}
	
	/// <summary>
	/// Hides the legacy renderer and halts its animation; OnRender undoes this.
	/// </summary>
	public void OffRender() {
		boneAnim.enabled = false;
		boneAnim.GetComponent<Animation>().enabled = false;
		boneAnim.GetComponent<Renderer>().enabled = false;
	}
	
	/// <summary>
	/// The timer grows 4 per second, so each phase takes 0.25 s. Phase one pushes x by +5; phase
	/// two lerps from endPos.x to startPos.x + 5, the same value, so the unit holds there and ends
	/// 5 right of where it started. Either phase ends early if a tornado begins, and state returns
	/// to walk unless dead.
	/// </summary>
	public virtual IEnumerator KnockBack() {
		if(_state == ANIMSTATE.die || isTornado)
			yield break;
		
		state = ANIMSTATE.knockback;
		float timer = 0f;
		
		if(SpineKnockBack != null){
			SpineKnockBack.gameObject.SetActive(true);
			if(strType == "SkelArcher_08".Encryption() || strType == "SkelArcher_09".Encryption() || strType == "Skeleton_Healer".Encryption()) {
				SpineBoneAnim.state.SetAnimation(0, "Hit", false);	
			}else{
				SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
			}
		}
		
		Vector3 startPos = tMyTrans.position;
		Vector3 endPos = startPos;
		endPos.x += 5f;
		Vector3 xMoving;
		while(timer < 1f && !isTornado) {
			yield return null;
			timer += Time.deltaTime*4f;
			xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
			xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}
		timer = 0f;
		while(timer < 1f && !isTornado) {
			yield return null;
			timer += Time.deltaTime*4f;
			xMoving.x = Mathf.Lerp(endPos.x, startPos.x+5, timer);
			xMoving.y = Mathf.Lerp(endPos.y, startPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}
		
		if(SpineKnockBack != null){
			SpineKnockBack.gameObject.SetActive(false);
		}
		
		if(_state != ANIMSTATE.die) {
			state = ANIMSTATE.walk;
		}
	}

	/// <summary>
	/// Parents the unit to the tornado, snaps it to local (0, 8, -1) and spins it 360° every 0.2 s
	/// in a loop until TornadoOff. It registers TornadoOff on Skill_Tornado.onComplete, and
	/// TornadoOff removes itself again.
	/// </summary>
	public virtual IEnumerator TornadoOn(Transform tor) {
		if(_state == ANIMSTATE.die){
			yield break;
		}
		state = ANIMSTATE.tornado;
		isTornado = true;
		Skill_Tornado.onComplete += TornadoOff;

		tMyTrans.parent = tor;
		
		Vector3 endPos = new Vector3(0f,8f,-1f);
		Vector3 startPos = tMyTrans.localPosition;
		// A local y of 8 means the unit already sits at the lift point, so the saved origin is
		// kept.
		if(startPos.y != 8f) {
			vOriginPosition = startPos;
		}
		Debug.Log("startPos? : "+startPos+" vOriginPosition : "+vOriginPosition);
		tMyTrans.localPosition = endPos;

		iTween.RotateAdd(gameObject, iTween.Hash("y", 360f, "time", 0.2f, "easeType", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
	}

	public virtual void TornadoOff() {
		isTornado = false;
		iTween.Stop(gameObject);
		tMyTrans.rotation = Quaternion.identity;

		// While still under the tornado, the saved local offset is applied there; setting the
		// parent afterwards keeps that world position.
		if(tMyTrans.parent != MonoSingleton<GameInterface>.inst.managerEnemyRespawner.parent_Enemy) {
			tMyTrans.localPosition = vOriginPosition;	
		}
		Debug.Log("vOriginPosition? : "+vOriginPosition);

		tMyTrans.parent = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.parent_Enemy;

		if(_state != ANIMSTATE.die) {
			state = ANIMSTATE.walk;
		}
		Skill_Tornado.onComplete -= TornadoOff;
	}
	
	/// <summary>
	/// A 0.2 s linear rise of 8, then a 0.4 s ease-out fall to the starting y, then walk unless
	/// dead; it does not set the updown state itself.
	/// </summary>
	public IEnumerator Updown() {
		if(_state == ANIMSTATE.die)
			yield break;
		float defY = tMyTrans.position.y;
		
		iTween.MoveTo(gameObject, iTween.Hash("y", defY+8f, "time", 0.2f, "easeType", iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.2f);
		
		iTween.MoveTo(gameObject, iTween.Hash("y", defY, "time", 0.4f, "easeType", iTween.EaseType.easeOutCubic));

		yield return new WaitForSeconds(0.4f);
		
		if(_state != ANIMSTATE.die) {
			state = ANIMSTATE.walk;
		}
	}

	public void SetState(ANIMSTATE _s) {
		state = _s;
	}

	public virtual void SpineFindTarget(AttackType attackType) {
		if(attackType == AttackType.Attack){
			SoundPlayManager.playClip(source_Effect, clip_Arrow[UnityEngine.Random.Range(0, clip_Arrow.Length)]);
			weapawn_Arrow.gameObject.SetActive(true);
			weapawn_Arrow.iDamage = mData.dataArrowDamage.Descryption();
			weapawn_Arrow.Shot(tAttackTarget);
			// DelayShotDamage runs 0.2 s later and sets the cooldown to the attack delay alone,
			// replacing the value SpineWaitForQueued set.
			Invoke("DelayShotDamage", 0.2f);
		}
	}
	private void DelayShotDamage() {
		Debug.Log("ARROW!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! b : "+ mData.dataArrowDamage.Descryption());
		
		
		fArrowdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption());
	}
	
	/// <summary>
	/// Shows each idle dust effect in turn, 0.2 s apart, and detaches it so it stays where it was
	/// made. It runs until stopped and waits a frame when every dust is already active.
	/// </summary>
	public virtual IEnumerator MoveDustShow() {
		while(true){
			foreach(var dust in pf_Dust){
				if(dust.gameObject.activeSelf == false){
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
	/// Like KnockBack, but pushes 2 and then returns to the starting x, each phase taking 0.25 s.
	/// </summary>
	public virtual IEnumerator KnockBackBird() {
		if(_state == ANIMSTATE.die || isTornado)
			yield break;
		
		state = ANIMSTATE.knockback;
		float timer = 0f;
		
		if(SpineKnockBack != null){
			SpineKnockBack.gameObject.SetActive(true);
			if(strType == "SkelArcher_08".Encryption() || strType == "SkelArcher_09".Encryption() || strType == "Skeleton_Healer".Encryption()) {
				SpineBoneAnim.state.SetAnimation(0, "Hit", false);	
			}else{
				SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
			}
		}
		
		Vector3 startPos = tMyTrans.position;
		Vector3 endPos = startPos;
		endPos.x += 2f;
		Vector3 xMoving;
		while(timer < 1f && !isTornado) {
			yield return null;
			timer += Time.deltaTime*4f;
			xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
			xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}
		timer = 0f;
		while(timer < 1f && !isTornado) {
			yield return null;
			timer += Time.deltaTime*4f;
			xMoving.x = Mathf.Lerp(endPos.x, startPos.x, timer);
			xMoving.y = Mathf.Lerp(endPos.y, startPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}
		
		if(SpineKnockBack != null){
			SpineKnockBack.gameObject.SetActive(false);
		}
		
		if(_state != ANIMSTATE.die) {
			state = ANIMSTATE.walk;
		}
	}
	/// <summary>
	/// Like KnockBack with a push of 10: the second phase lerps from start + 10 back to start + 5,
	/// so the unit ends 5 right of where it began.
	/// </summary>
	public virtual IEnumerator AngryKnockBack() {
		if(_state == ANIMSTATE.die || isTornado)
			yield break;
		
		state = ANIMSTATE.knockback;
		float timer = 0f;
		
		if(SpineKnockBack != null){
			SpineKnockBack.gameObject.SetActive(true);
			if(strType == "SkelArcher_08".Encryption() || strType == "SkelArcher_09".Encryption() || strType == "Skeleton_Healer".Encryption()) {
				SpineBoneAnim.state.SetAnimation(0, "Hit", false);	
			}else{
				SpineBoneAnim.state.SetAnimation(0, FindSpineAnim("Get Hit"), false);
			}
		}
		
		Vector3 startPos = tMyTrans.position;
		Vector3 endPos = startPos;
		endPos.x += 10f;
		Vector3 xMoving;
		while(timer < 1f && !isTornado) {
			yield return null;
			timer += Time.deltaTime*4f;
			xMoving.x = Mathf.Lerp(startPos.x, endPos.x, timer);
			xMoving.y = Mathf.Lerp(startPos.y, endPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}
		timer = 0f;
		while(timer < 1f && !isTornado) {
			yield return null;
			timer += Time.deltaTime*4f;
			xMoving.x = Mathf.Lerp(endPos.x, startPos.x+5, timer);
			xMoving.y = Mathf.Lerp(endPos.y, startPos.y, timer);
			xMoving.z = tMyTrans.position.z;
			tMyTrans.position = xMoving;
		}
		
		if(SpineKnockBack != null){
			SpineKnockBack.gameObject.SetActive(false);
		}
		
		if(_state != ANIMSTATE.die) {
			state = ANIMSTATE.walk;
		}
	}
}
