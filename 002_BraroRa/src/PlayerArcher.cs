/*
 * Drives an archer unit that walks while no enemy is tracked and its x is at or below its dead
 * line. Whenever its arrow delay has run out, it fires at the nearest tracked enemy. The shot
 * itself comes from a Spine start hook: when the "Attack" animation begins, the hook calls
 * SpineFindTarget, which fires the assigned arrow. Update also handles an off-screen marker,
 * game-over poses and a fade-out on death.
 */
using System;
using UnityEngine;
using Spine.Unity;
using Spine;

public class PlayerArcher : CharacterData {
    public PlayerArrow weapawn_Arrow;

    public override void Start()
    {
        base.Start();
        if (SpineBoneAnim == null)
            arrowNext = new QueuedPlay("Arrow", "Idle", ANIMSTATE.delay);
        else
        {
            spineArrowNext = new SpineQueuedPlay("Arrow", "Idle", ANIMSTATE.delay);
            // Fires at the start of any Spine track entry; the name check limits shooting to the
            // "Attack" animation.
            SpineBoneAnim.state.Start += delegate (TrackEntry trackEntry) {
                if (SpineBoneAnim.AnimationName == "Attack")
                {
                    SpineFindTarget(AttackType.Attack);
                }
            };
        }

        for (int i = 0; i < pf_Dust.Length; i++)
            pf_Dust[i].gameObject.SetActive(false);
        // Requires at least one dust effect, because index 0 supplies the rest position that every
        // dust returns to.
        dustPosition = pf_Dust[0].transform.localPosition;

        foreach (SkeletonAnimation dust in pf_Dust)
        {
            // When a dust animation completes, the dust is moved back under the skeleton at the
            // saved spot and hidden, ready for reuse.
            dust.state.Complete += delegate (TrackEntry trackEntry) {
                dust.transform.parent = SpineBoneAnim.transform;
                dust.transform.localPosition = dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
        
    }

    public override void OnEnable()
    {
        base.OnEnable();
        fDeadLine -= 20f;
    }

    public override void Update() {
        if(Time.timeScale == 0)
            return;

        if (GameInterface.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die && GameInterface.inst.gameState != default(GAMESTATE))
        {
            if (GameInterface.inst.gameState == GAMESTATE.lose)
                state = ANIMSTATE.idle;
            else
                state = ANIMSTATE.win;

            return;
        }

        // A non-game state reaches this point only when it is default(GAMESTATE), because every
        // other non-game state returned above.
        if (GameInterface.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die)
        {
            state = ANIMSTATE.idle;
            return;
        }

        if (Unit != null)
        {
            float fDistance = Vector2.Distance(transform.position, GameInterface.inst.managerPlayer.transform.position);

            if (fDistance > 30 && transform.position.x < GameInterface.inst.managerPlayer.transform.position.x && GameInterface.inst.managerPlayer.transform.position.x > 15f)
            {
                // The y offset runs from near 110 just past 30 units of distance down toward -110
                // far away; at 60 units it is -110 + 0.5 * 220 = 0.
                Unit.transform.localPosition = Vector3.zero.sXY(50, Mathf.Clamp(-110 + 30 / fDistance * 220, -110, 110));
                Unit.gameObject.SetActive(true);
            }
            else
                Unit.gameObject.SetActive(false);
        }

        if (_state == ANIMSTATE.die)
        {
            diePosition.x = tMyTrans.position.x;
            diePosition.y = tMyTrans.position.y;
            tMyTrans.position = diePosition;
            pgb_HP.gameObject.SetActive(false);

            if (SpineBoneAnim == null)
            {
            if (!boneAnim.isPlaying)
            {
                boneAnim.updateColors = true;
                // The blend factor grows by a tenth of elapsed time and reaches 1 after ten
                // seconds, when Lerp returns outColor itself.
                fDisAppearTime += Time.deltaTime * 0.1f;
                boneAnim.mMeshColor = Color.Lerp(boneAnim.mMeshColor, outColor, fDisAppearTime);

                if (boneAnim.mMeshColor.a <= 0.01f)
                {
                    boneAnim.updateColors = false;
                    pgb_HP.gameObject.SetActive(false);
                    this.gameObject.SetActive(false);
                }
            }
            }
            else
            {
                fDisAppearTime += Time.deltaTime * 0.1f;
                SpineBoneAnim.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));

                if (SpineBoneAnim.Skeleton.a <= 0.01f)
                {
                    this.gameObject.SetActive(false);                    
                }
            }

            if (Unit != null)
                Unit.gameObject.SetActive(false);
            return;
        }

        if (tTracker.targets.Count == 0 && _state != ANIMSTATE.arrow)
        {
            if (tMyTrans.position.x > fDeadLine)
            {
                state = ANIMSTATE.idle;
            }
            else
            {
                state = ANIMSTATE.walk;
                Walk();
            }
        }
        else if(_state != ANIMSTATE.arrow)
        {
            // Stopping a coroutine by name only affects one that was started with the same string.
            StopCoroutine("MoveDustShow");
            coMoveDust = null;
            state = ANIMSTATE.idle;
        }

        if (fArrowdelayTime > 0f)
        {
            fArrowdelayTime -= Time.deltaTime;
        }
        else
        {
            if (tTracker.targets.Count > 0)
            {
                // The nearest tracked enemy becomes the target that SpineFindTarget will shoot at.
                tAttackTarget = CheckNearEnemy();
                state = ANIMSTATE.arrow;
            }
        }
    }

    public override void SpineFindTarget(AttackType attackType)
    {
        if (attackType == AttackType.Attack)
        {
            Debug.Log("archer Shot");
            SoundPlayManager.playClip(source_Effect, clip_Arrow[UnityEngine.Random.Range(0, clip_Arrow.Length)]);
            weapawn_Arrow.gameObject.SetActive(true);
            // Damage is set before Shot so the arrow carries this unit's current value.
            weapawn_Arrow.iDamage = this.mData.dataArrowDamage.Descryption();
            weapawn_Arrow.Shot(tAttackTarget);
        }
    }
}
