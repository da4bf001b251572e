/*
 * Runs a dragon-type skeleton with two kinds of attack: a melee attack that can hit every tracked
 * target, and a fire-breath shot. Start builds the queued Attack and Shot plays, arms the dust
 * pool when one exists, and hands the arrow-damage value to the fire effect. Update follows the
 * same early-return chain as the other units, but alternates two melee attacks with one shot,
 * using AttackCount as a cycle counter. Animation user events add sounds and the fire effect, and
 * collider events deliver melee damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Skeleton_Dragon : SkeletonData {

    /// <summary>
    /// Counts the melee attacks since the last shot. Values 0 and 1 lead to a melee attack, and 2
    /// or more leads to a shot.
    /// </summary>
    public int AttackCount;
    /// <summary>
    /// Shown both when Update starts a shot and when a Shot animation event fires.
    /// </summary>
    public GameObject fireEffect;
	// Use this for initialization
	public override void Start () {

        base.Start();

        if (SpineBoneAnim == null)
        {
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
            shotNext = new QueuedPlay("Shot", "Idle", ANIMSTATE.delay);
        }
        else
        {
            spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
            spineShotNext = new SpineQueuedPlay("Shot", "Idle", ANIMSTATE.delay);
        }
        // This guard lets the dragon run with an empty dust array, since the pf_Dust[0] read below
        // would otherwise throw.
        if (pf_Dust.Length != 0)
        {
            for (int i = 0; i < pf_Dust.Length; i++)//거품 재활용
            {
                pf_Dust[i].gameObject.SetActive(false);
            }
            dustPosition = pf_Dust[0].transform.localPosition;
            for (int i = 0; i < pf_Dust.Length; i++)
            {
                Spine.Unity.SkeletonAnimation dust = pf_Dust[i];
                dust.state.Complete += (Spine.TrackEntry trackEntry) =>
                {
                    dust.transform.parent = SpineBoneAnim.transform;
                    dust.transform.localPosition = dustPosition;
                    dust.gameObject.SetActive(false);
                };
            }
        }
        // The fire effect gets the arrow-damage description, while the melee hits below parse the
        // attack-damage description.
        fireEffect.GetComponent<FireEffect>().damage = mData.dataArrowDamage.Descryption();
    }

    public override void Update()
    {
        #region 정지
        // Only zero time scale stops this unit. The knockback and tornado overrides below do
        // nothing, so those states are not checked here.
        if (Time.timeScale == 0)
            return;
        #endregion
        #region 게임 끝나면 초기화
        if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game &&
            this._state != ANIMSTATE.die)
        {
            state = ANIMSTATE.idle;
            return;
        }
        #endregion
        #region 체력 0일때
        if (this._state == ANIMSTATE.die)
        {
            diePosition.x = tMyTrans.position.x;
            diePosition.y = tMyTrans.position.y;
            tMyTrans.position = diePosition;

            // A hidden renderer ends the death at once: the HP bar and the whole object are
            // deactivated, although the fade code below still runs during this frame.
            if (!GetComponent<Renderer>().enabled)
            {
                pgb_HP.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
            }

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
                        this.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                fDisAppearTime += Time.deltaTime * 0.1f;
                Debug.Log("fDisAppearTime ? : " + fDisAppearTime + "   ,  SpineBoneAnim.Skeleton.GetColor() : " + SpineBoneAnim.Skeleton.GetColor());
                SpineBoneAnim.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));
                if (SpineBoneAnim.Skeleton.a <= 0.01f)
                    this.gameObject.SetActive(false);
            }

            return;
        }
        #endregion
        #region 게임끝나면 초기화
        if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose)
        { 
            return; }

        #endregion
        #region 적이없을경우, 공격 중에는 걷지 않는다.
        // Shot is treated like attack here, so neither walking nor idling interrupts a fire breath
        // in progress.
        if (this.tTracker.targets.Count == 0 && this._state != ANIMSTATE.attack && this._state != ANIMSTATE.shot)
        {
            state = ANIMSTATE.walk;
            Walk();
        }
        else if (this._state != ANIMSTATE.attack && this._state != ANIMSTATE.shot)
        {
            state = ANIMSTATE.idle;
        }
        #endregion
        #region 공격
        // Both timers tick together, and nothing fires until both are at or below zero. A timer
        // that is already below zero keeps falling further negative while the other finishes.
        if (fAttackdelayTime > 0f || fArrowdelayTime > 0f)
        {
            fAttackdelayTime -= Time.deltaTime;
            fArrowdelayTime -= Time.deltaTime;
        }
        else if (this.tTracker.targets.Count > 0)
        {
            // Trace from AttackCount 0: the ready turns go attack (count 1), attack (count 2),
            // then shot (count reset to 0), so every third action is a fire breath.
            if (AttackCount < 2)
            {
                AttackCount++;
                state = ANIMSTATE.attack;
                // Random.Range with int bounds excludes the maximum, so every index is valid, but
                // clip_Attack must not be empty.
                SoundPlayManager.playClip(source_Effect, clip_Attack[Random.Range(0, clip_Attack.Length)]);
                if (!GetComponent<Renderer>().enabled)
                {
                    //인스펙터에서 Tracker가 끊길때 때리면 때림. 범위공격...
                    for (int i = 0; i < tTracker.targets.Count; i++)
                    {
                        // Every tracked target takes the same parsed damage. int.Parse throws if
                        // the description is not an integer string.
                        tTracker.targets[i].transform.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            else
            {
                AttackCount = 0;
                state = ANIMSTATE.shot;
                Debug.Log("Sho!!!!!!!!!!!!!!!!!!!!!!!!!t");
                SoundPlayManager.playClip(source_Effect, clip_Shot[Random.Range(0, clip_Shot.Length)]);
                fireEffect.SetActive(true);
                // Invoke finds FireEffectHide by its name one second later, so renaming that
                // method leaves this call without a target.
                Invoke("FireEffectHide", 1f);
            }
        }
        #endregion
    }

    /// <summary>
    /// Handles animation user events. Both Attack and Shot play a random attack clip, and Shot also
    /// shows the fire effect, so a shot can activate fireEffect both from Update and from here.
    /// </summary>
    public override void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
        if (userTriggerEvent.tag == "Attack" || userTriggerEvent.tag == "Shot")
        {
            SoundPlayManager.playClip(source_Effect, clip_Attack[Random.Range(0, clip_Attack.Length)]);
        }
        if (userTriggerEvent.tag == "Shot")
        {
            Debug.Log("FireBreath?");
            fireEffect.SetActive(true);
            Invoke("FireEffectHide", 1f);
        }
    }

    void FireEffectHide()
    {
    }

    public override void AttackEnemy(SmoothMoves.ColliderTriggerEvent ColliderEvent)
    {
        // Only trigger-enter events on capsule colliders deal damage, and the unit's own
        // transform is skipped.
        if (ColliderEvent.tag == "Attack" && ColliderEvent.triggerType == SmoothMoves.ColliderTriggerEvent.TRIGGER_TYPE.OnTriggerEnter)
        {
            // The exact-type comparison ignores every collider that is not a CapsuleCollider.
            if (ColliderEvent.otherCollider.GetType() == typeof(CapsuleCollider) && ColliderEvent.otherCollider.transform != tMyTrans)
            {
                ColliderEvent.otherCollider.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Knockback, tornado and up-down are replaced by coroutines that end immediately, or by an
    /// empty method, so none of these reactions move or change this unit.
    /// </summary>
    public override IEnumerator KnockBack()
    {
        yield break;
    }

    public override IEnumerator TornadoOn(Transform tor)
    {
        yield break;
    }

    public override void TornadoOff()
    {
    }

    public override IEnumerator Updown()
    {
        yield break;
    }

}
