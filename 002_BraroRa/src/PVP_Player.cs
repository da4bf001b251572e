/*
 * Drives a PvP unit that fights with both a sword and a gun, on top of PVP_CharacterData. Start
 * builds the queued animation pairs, adds the equipped weapons' damage to the base attack and shot
 * values, and hooks the Spine start handler and the dust-puff completion handlers. Each frame,
 * Update walks the unit toward fDeadLine while nothing is tracked and idles otherwise. It then
 * ticks two cooldowns and picks a melee attack when the nearest target is under 12 units away, or
 * a shot when it is farther. Hits land through animation events (FindTarget, AttackEnemy) or, on
 * Spine, through delayed Invoke calls that send Hit and KnockBack and restart the matching
 * cooldown. SkillShotGun arms a one-shot flag so that the next Shot event damages every tracked
 * target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;
using TargetPro;
using Spine.Unity;

/// <summary>
/// PVP_플레이어
/// </summary>
public class PVP_Player : PVP_CharacterData
{
    public Camera UICamera;                     //UI 카메라

    public GameObject go_ShotEffect;            //보조무기 레이저 이펙트
    public GameObject go_SkillShotGunEffect;    //스킬 나이퍼 이펙트

    //나이퍼 강화 수치
    private string ShotgunDamage;
    public TargetTracker tSkillTracker;

    public BloodEffect eff_Blood;               //피격 이펙트
    public GameObject go_bloodPopup;
    public Transform go_ImmortalTimer;          //무적 이펙트(세팅)

    //튜토리얼 애니메이션
    public GameObject Tutorial_Move;            //튜토리얼 애니메이션
    public GameObject Tutorial_Summon;          //튜토리얼 애니메이션
    public GameObject Shot_Attack;              //튜토리얼 애니메이션

    //대결시간 연장시 에너미 비활성화
    public Transform tf_EnemyMain;              //대결시간 연장시 에너미 비활성화

    //튜토리얼 음성 보조무기
    public AudioClip[] clipSkill;               //튜토리얼 음성 보조무기
    public AudioClip clip_Dying;                //죽는ㅋ소리

    //hp add
    public int iHpRegenPerSecondsInitValue;
    /// <summary>
    /// Growth factor that Start applies once for each level above 1 to iHpRegenPerSecondsInitValue.
    /// </summary>
    public float fHPGrownValue;
    private AudioSource source_Skill;
    private AudioSource source_Dying;

    //나이퍼 스킬 사용시 샷건이펙트
    private bool isShotGun;
    /// <summary>
    /// Sword texture name cached in Start. FindTarget swaps in the same name with an "_effect"
    /// suffix while a swing is active, then swaps the plain name back.
    /// </summary>
    private string currentSwordWeapon;

    public PlayerShot weapawn_Arrow; //활 gameObject
    public TweenPosition[] Shotgun_bullet;

    public Spine.Unity.SkeletonAnimation ShotgunSpine;
    public GameObject go_ShotGun; //스킬 샷건 스파인
    public enum movestate
    {
        left,
        right,
        idle
    }
    private movestate moveState = movestate.idle;

    private int nTutorial_State;
    GameObject[] go_enemyObject;


    Coroutine coMoveDust;

    public override void Start()
    {
        base.Start();
        // Scales the per-second regen by fHPGrownValue raised to (level - 1) and rounds it. For
        // example, base 10, growth 1.1 and level 3 give 10 × 1.21 = 12.1, which rounds to 12. At
        // level 1 the value set in the inspector is kept.
        iHpRegenPerSecondsInitValue = (int)System.Math.Round(iHpRegenPerSecondsInitValue * System.Math.Pow(fHPGrownValue, double.Parse(this.mData.dataLevel.Descryption()) - 1 ));

        // Old SmoothMoves characters use QueuedPlay and Spine characters use SpineQueuedPlay. Each
        // pair plays the action clip, then returns to Idle in the delay state.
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

        // The gun bone gets the equipped gun texture. The sword bone gets the cached sword name,
        // which later swaps extend with "_effect" and then restore.
        currentSwordWeapon = CharacterItem.GetSwordData().Descryption();
        boneAnim.SwapBoneTexture("Gun", "Ch", "gun01", "Ch", CharacterItem.GetGunData().Descryption());
        boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon);

        // The local player's unit reads weapon levels from PlayerPrefs, keyed by the equipped
        // weapon. The opposing unit reads them from the PvP equipment arrays in GameDataManager.
        if (ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
        {
            //아레나 버그관련수정
            int gLevel = int.Parse(PlayerPrefs.GetString(CharacterItem.GetGunData(), "0".Encryption()).Descryption());

            // A negative stored level is clamped to 0 before the weapon table lookup.
            if(gLevel < 0)
            {
                gLevel = 0;
            }

            //아레나 버그관련수정
            int sLevel = int.Parse(PlayerPrefs.GetString(CharacterItem.GetSwordData(), "0".Encryption()).Descryption());
            if (sLevel < 0)
            {
                sLevel = 0;
            }

            //단검
            WeaponDataArr SwordData = WeaponData.GetWeaponData(CharacterItem.GetSwordData(), sLevel);
            //활
            WeaponDataArr GunData = WeaponData.GetWeaponData(CharacterItem.GetGunData(), gLevel);

            // Weapon damage is added onto the base values and stored back through Encryption. For
            // example, base attack 30 plus sword damage 12 stores 42.
            mData.dataAttackDamage = (int.Parse(mData.dataAttackDamage.Descryption()) + int.Parse(SwordData.damage.Descryption())).ToString().Encryption();
            mData.dataArrowDamage = (int.Parse(mData.dataArrowDamage.Descryption()) + int.Parse(GunData.damage.Descryption())).ToString().Encryption();
        }
        else
        {
            // Both levels stay 0 when the equipped name matches none of the five cases.
            int GunLevel = 0;
            int SwordLevel = 0;

            // Each gun name maps to its slot in nPvpGunLevel, from gun01 at index 0 up to gun05 at
            // index 4.
            switch (MonoSingleton<GameDataManager>.inst.sPvpEquipGun.Descryption())
            {
                case "gun01": GunLevel = MonoSingleton<GameDataManager>.inst.nPvpGunLevel[0]; break;
                case "gun02": GunLevel = MonoSingleton<GameDataManager>.inst.nPvpGunLevel[1]; break;
                case "gun03": GunLevel = MonoSingleton<GameDataManager>.inst.nPvpGunLevel[2]; break;
                case "gun04": GunLevel = MonoSingleton<GameDataManager>.inst.nPvpGunLevel[3]; break;
                case "gun05": GunLevel = MonoSingleton<GameDataManager>.inst.nPvpGunLevel[4]; break;
            }


            if (GunLevel < 0)
            {
                GunLevel = 0;
            }


            // Sword names map the same way, from sw01 at index 0 to sw05 at index 4 of
            // nPvpSwordLevel.
            switch (MonoSingleton<GameDataManager>.inst.sPvpEquipSword.Descryption())
            {
                case "sw01": SwordLevel = MonoSingleton<GameDataManager>.inst.nPvpSwordLevel[0]; break;
                case "sw02": SwordLevel = MonoSingleton<GameDataManager>.inst.nPvpSwordLevel[1]; break;
                case "sw03": SwordLevel = MonoSingleton<GameDataManager>.inst.nPvpSwordLevel[2]; break;
                case "sw04": SwordLevel = MonoSingleton<GameDataManager>.inst.nPvpSwordLevel[3]; break;
                case "sw05": SwordLevel = MonoSingleton<GameDataManager>.inst.nPvpSwordLevel[4]; break;
            }

            if (SwordLevel < 0)
            {
                SwordLevel = 0;
            }

            //단검
            WeaponDataArr SwordData = WeaponData.GetWeaponData(MonoSingleton<GameDataManager>.inst.sPvpEquipSword, SwordLevel);
            //활
            WeaponDataArr GunData = WeaponData.GetWeaponData(MonoSingleton<GameDataManager>.inst.sPvpEquipGun, GunLevel);

            mData.dataAttackDamage = (int.Parse(mData.dataAttackDamage.Descryption()) + int.Parse(SwordData.damage.Descryption())).ToString().Encryption();
            mData.dataArrowDamage = (int.Parse(mData.dataArrowDamage.Descryption()) + int.Parse(GunData.damage.Descryption())).ToString().Encryption();
        }

        // The null check guards only this subscription. On Spine, an Attack clip start triggers a
        // melee hit, and the clip that FindSpineAnim resolves for "Attack2" triggers a shot.
        if (SpineBoneAnim != null)
        SpineBoneAnim.state.Start += delegate (Spine.TrackEntry a)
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

        // 위에서 변수에 저장해둔 Dust Spine
        for (int i = 0; i < pf_Dust.Length; i++)
        {
            // Every puff starts hidden, and MoveDustShow activates the inactive ones. pf_Dust
            // needs at least one entry, because the first puff's local position is saved as the
            // return point.
            pf_Dust[i].gameObject.SetActive(false);
        }

        // 최초 위치값을 저장해둔다
        dustPosition = pf_Dust[0].transform.localPosition;

        // 미리 분리해둔 스파인들을 돌면서
        foreach (Spine.Unity.SkeletonAnimation dust in pf_Dust)
        {
            // AnimationState 의 EventHandler 이벤트에 함수를 걸어준다 
            dust.state.Complete += delegate (Spine.TrackEntry a)
            {
                // When a puff's animation completes, it is reparented under the Spine body, put
                // back at the saved position and hidden. This returns it to the pool that
                // MoveDustShow draws from.
                dust.transform.parent = SpineBoneAnim.transform;
                dust.transform.localPosition = dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
    }

    public void EnemyObjectSetting()
    {
        // The array is sized to the current child count. Children added after this call are not
        // included.
        go_enemyObject = new GameObject[tf_EnemyMain.childCount];

        for (int i = 0; i < tf_EnemyMain.childCount; i++)
            go_enemyObject[i] = tf_EnemyMain.GetChild(i).gameObject; 
    }

    //에너미 체크
    IEnumerator Enemy_Check()
    {
        // Polls once per frame until the tracker holds a target, then sets Tutorial_State to 26.
        while (tTracker.targets.Count < 1)
        {
            yield return null;
        }
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 26;
    }

    public override void VoiceOn()
    {
        // Plays a random skill voice clip, but only while the match is in the game state.
        if (MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.game)
            SoundPlayManager.playClip(source_Skill, clipSkill[Random.Range(0, clipSkill.Length)]);
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override IEnumerator WaitForQueued(QueuedPlay next)
    {
        // Waits for the current clip's length, then plays the follow-up clip and switches to its
        // state.
        float time = boneAnim[next.currentClipName].length;
        yield return new WaitForSeconds(time);
        boneAnim.Play(next.nextClipName);
        state = next.nextState;
    }

    public override void Update()
    {
        // The HP bar follows the unit before any early return, so it keeps tracking while the game
        // is paused, frozen or dead.
        pgb_HP.transform.position = transform.position.sY(-2.5f);

        // While the game is paused, the dust coroutine is stopped and nothing else runs.
        if (Time.timeScale == 0)
        {
            StopCoroutine("MoveDustShow");
            coMoveDust = null;
            return;
        }

        // Knockback and freeze likewise stop the dust and skip all movement and targeting for this
        // frame.
        if (_state == ANIMSTATE.knockback || _state == ANIMSTATE.freeze)
        {
            StopCoroutine("MoveDustShow");
            coMoveDust = null;
            return;
        }

        //승리나 패배상황
        if (MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.win ||
            MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.lose ||
            MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.draw )
        {
            // After a win, loss or draw, this unit stops updating entirely and keeps its current
            // state.
            return;
        }

        //튜토리얼 음성
        int iTutorialState = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());

        //데스 상황
        if (_state == ANIMSTATE.die)
        {
            //죽어서 코루틴 스탑(걷기채크)
            StopCoroutine("MoveDustShow");
            coMoveDust = null;

            // Keeps the current x and y but takes z from diePosition, pinning the body in place
            // while it fades.
            diePosition.x = tMyTrans.position.x;
            diePosition.y = tMyTrans.position.y;
            tMyTrans.position = diePosition;

            #region OldTextureMesh
            if (SpineBoneAnim == null)
            {
                if (!boneAnim.isPlaying)
                {
                    boneAnim.updateColors = true;
                    // The Lerp factor grows every frame, so the fade speeds up. The fade waits
                    // until the death clip has stopped, and the object is deactivated once alpha
                    // is 0.01 or less.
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
            {//New Spine
                // The Spine fade grows at half the old mesh rate. The gun and sword skeletons take
                // the lerped body colour, so all three fade together.
                fDisAppearTime += Time.deltaTime * 0.05f;
                SpineBoneAnim.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
                SpineBoneGun.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
                SpineBoneSword.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));

                if (SpineBoneAnim.Skeleton.a <= 0.01f)
                {
                    gameObject.SetActive(false);
                }
            }
            #endregion

            return;
        }

        // With no target and no attack or shot playing, the unit walks until it passes fDeadLine.
        // The local unit stops once its x exceeds the line; the enemy unit stops once its x falls
        // below it.
        if (tTracker.targets.Count == 0 && _state != ANIMSTATE.attack && _state != ANIMSTATE.shot )
        {
            if (ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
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
            else
            {
                if (tMyTrans.position.x < fDeadLine)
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
        }
        else if (_state != ANIMSTATE.attack && _state != ANIMSTATE.shot)
        {
            // A target is tracked and no action is playing, so the unit stands idle and the dust
            // stops.
            StopCoroutine("MoveDustShow");
            coMoveDust = null;

            state = ANIMSTATE.idle;
        }
        else
        {
            // An attack or shot is in progress. Only the dust stops, and the action keeps playing.
            StopCoroutine("MoveDustShow");
            coMoveDust = null;
        }

        // Both cooldowns tick down every frame without a floor. Any value of 0 or below counts as
        // ready.
        fAttackdelayTime -= Time.deltaTime;
        fArrowdelayTime -= Time.deltaTime;

        //딜레이상황이고
        if ( fAttackdelayTime > 0 && fArrowdelayTime > 0 )
        {
            //대기
            return;
        }
        else
        {
            //타겟 없으면 대기
            if (tTracker.targets.Count < 1 || _state == ANIMSTATE.attack || _state == ANIMSTATE.shot )
                return;

            // Picks the nearest tracked enemy; the rest of this pass uses it as the target.
            tAttackTarget = CheckNearEnemy();


            if (ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
            {
                //내가 골드 비팔 경우 타겟이 오른쪽에 있음 타겟이 나보다 오른쪽에 있으면 사거리수, 왼쪽에/ 위치면 모두 공격 취소
                if (tAttackTarget.position.x < tMyTrans.position.x)
                    return;
            }
            else
            {
                // The enemy unit only acts on targets to its left or level with it.
                if (tAttackTarget.position.x > tMyTrans.position.x)
                    return;
            }

            // A target under 12 units away gets the melee attack; anything farther gets the shot.
            // Each branch waits only for its own cooldown. For example, with attack cooldown 0.3,
            // shot cooldown 0 and the target 5 units away, nothing fires this frame, because melee
            // is chosen and its cooldown has not run out.
            if (CheckNearCount())
            {
                if (fAttackdelayTime > 0 )
                    return;

                Debug.Log("ATTACK");

                state = ANIMSTATE.attack;
            }
            else
            {
                if (fArrowdelayTime > 0 )
                    return;

                Debug.Log("SHOT");
                state = ANIMSTATE.shot;
            }
        }
    }

    /// <summary>
    /// Both branches compute the same absolute x distance and return true below 12 units. The y
    /// distance is ignored.
    /// </summary>
    private bool CheckNearCount()
    {
        if (ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
        {
            if (Mathf.Abs(tAttackTarget.position.x - tMyTrans.position.x) < 12.0f)
                return true;
            else
                return false;
        }
        else
        {
            if (Mathf.Abs(tMyTrans.position.x - tAttackTarget.position.x) < 12.0f)
                return true;
            else
                return false;
        }
    }

    #region 애니메이션 메서드
    /// <summary>
    /// 공격 애니메이션 이벤트
    /// </summary>
    /// <param name="userTriggerEvent"></param>
    /// 
    public override void FindTarget(UserTriggerEvent userTriggerEvent)
    {
        // On a normal Shot event, it plays a sound, restarts the muzzle effect by toggling it off
        // and on, damages the current target and starts the shot cooldown. When the shotgun flag
        // is set, it instead damages every tracked target with arrow plus shotgun damage (e.g. 40
        // + 25 = 65 each). It then clears the flag without touching the cooldown.
        if (userTriggerEvent.tag == "Shot")
        {
            if (!isShotGun)
            {
                SoundPlayManager.playClip(source_Effect, clip_Shot[Random.Range(0, clip_Shot.Length)]);
                go_ShotEffect.SetActive(false);
                go_ShotEffect.SetActive(true);

                tAttackTarget.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()), SendMessageOptions.DontRequireReceiver);

                fArrowdelayTime = float.Parse(mData.dataShotdelayTime.Descryption());
            }
            else
            {
                //나이퍼 스킬 카메라 효과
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
            SoundPlayManager.playClip(source_Effect, clip_Attack[Random.Range(0, clip_Attack.Length)]);
        }
        else if (userTriggerEvent.tag == "AttackStart")
        {
            // AttackStart and AttackEnd switch the sword texture to its "_effect" variant and
            // back.
            boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon + "_effect");
        }
        else if (userTriggerEvent.tag == "AttackEnd")
        {
            boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon);
        }
    }

    public override void ChangeAnim(ANIMSTATE pre, ANIMSTATE next)
    {
        if (pre == ANIMSTATE.attack)
        {
            // Leaving the attack state restores the plain sword texture, whether or not AttackEnd
            // was reached.
            boneAnim.SwapBoneTexture("Sword", "Ch", "none", "Ch", currentSwordWeapon);
        }
    }

    public override void AttackEnemy(ColliderTriggerEvent ColliderEvent)
    {
        // Damage applies only when a collider tagged Attack enters a collider whose exact type is
        // CapsuleCollider and which belongs to the current target. Other bodies the swing touches
        // are ignored. A hit also knocks the target back and restarts the attack cooldown.
        if (ColliderEvent.tag == "Attack" && ColliderEvent.triggerType == ColliderTriggerEvent.TRIGGER_TYPE.OnTriggerEnter)
        {
            if (ColliderEvent.otherCollider.GetType() == typeof(CapsuleCollider))
            {
                if (ColliderEvent.otherCollider.transform == tAttackTarget)
                {
                    ColliderEvent.otherCollider.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
                    ColliderEvent.otherCollider.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);

                    fAttackdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption());
                }
            }
        }
    }
    #endregion

    #region 스킬
    public bool isPossibleSkill()
    {
        // A new skill is refused while a shotgun shot is still pending.
        if (isShotGun)
            return false;

        return true;
    }

    public void SkillShotGun(ref SkillDataArr data)
    {
        //투명일땐 취소
        if (SpineBoneAnim.Skeleton.a < 1.0f)
            return;

        isShotGun = true;
        tMyTrans.localScale = Vector3.one;
        state = ANIMSTATE.idle;
        state = ANIMSTATE.shot;

        Debug.Log("data.damage? : " + data.damage.Descryption());
        // The stored value is read by the next Shot event in FindTarget, which adds it to the
        // arrow damage for every tracked target.
        ShotgunDamage = data.damage;
    }
    #endregion

    public override void Hit(int damage)
    {
        base.Hit(damage);
    }

    IEnumerator HpRegeneration()
    {
        // Once per second, adds the regen value to iHP, capped at dataMaxHP, and stops when the
        // unit dies. For example, HP 95 with max 100 and regen 12 becomes 100.
        while ( _state != ANIMSTATE.die )
        {
            yield return new WaitForSeconds( 1.0f );

            int hp = int.Parse( iHP );
            int max = int.Parse( mData.dataMaxHP.Descryption() );

            hp += iHpRegenPerSecondsInitValue;

            if ( hp > max )
            {
                hp = max;
            }

            iHP = hp.ToString();
        }
    }

    //New Spine
    public override void SpineFindTarget(AttackType attackType)
    {
        // For a shot, it plays a sound and the effect, launches the projectile at the target and
        // applies damage 0.3 s later through DelayShotDamage. For a melee attack, it plays a sound
        // and applies damage 0.5 s later through AttackSpineEnemy.
        if (attackType == AttackType.Shot)
        {
            SoundPlayManager.playClip(source_Effect, clip_Shot[Random.Range(0, clip_Shot.Length)]);

            go_ShotEffect.SetActive(false);
            go_ShotEffect.SetActive(true);

            weapawn_Arrow.gameObject.SetActive(true);
            weapawn_Arrow.Shot(tAttackTarget);

            Debug.Log("SpineFindTarget?");

            this.Invoke("DelayShotDamage", 0.3f);
        }
        else if (attackType == AttackType.Attack)
        {
            SoundPlayManager.playClip(source_Effect, clip_Attack[Random.Range(0, clip_Attack.Length)]);
            this.Invoke("AttackSpineEnemy", 0.5f);
        }
    }

    void DelayShotDamage()
    {
        // Hits and knocks back the current tAttackTarget, then restarts the shot cooldown from
        // dataShotdelayTime.
        tAttackTarget.transform.SendMessage("Hit", int.Parse(mData.dataArrowDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
        tAttackTarget.transform.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);
        fArrowdelayTime = float.Parse(mData.dataShotdelayTime.Descryption());
    }

    public void AttackSpineEnemy()
    {
        // Melee counterpart of DelayShotDamage: hit, knockback, then the attack cooldown restarts
        // from dataAttackdelayTime.
        tAttackTarget.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
        tAttackTarget.SendMessage("KnockBack", SendMessageOptions.DontRequireReceiver);

        fAttackdelayTime = float.Parse(mData.dataAttackdelayTime.Descryption());
    }


    #region Spine - Dust
    /// <summary>
    /// Cycles through the dust pool, showing one free puff every 0.2 s. Each puff is unparented so
    /// it stays where it was dropped. If every puff is in use, the loop waits a frame and checks
    /// again, until one finishes.
    /// </summary>
    IEnumerator MoveDustShow()
    {
        while (true)
        {
            foreach (Spine.Unity.SkeletonAnimation dust in pf_Dust)
            {
                if (!dust.gameObject.activeSelf)
                {
                    dust.gameObject.SetActive(true);
                    dust.transform.parent = null;
                    dust.state.SetAnimation(0, "animation", false);

                    // The puff's sound plays only when the sound volume is non-zero.
                    if (VolumeManager.volume_SOUND != 0)
                        dust.GetComponent<AudioSource>().Play();

                    yield return new WaitForSeconds(0.2f);
                }
            }
            yield return null;
        }
    }
    #endregion

    public void HideObject(GameObject go)
    {
        go.SetActive(false);
    }

}
