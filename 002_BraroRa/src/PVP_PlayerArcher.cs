/*
 * Drives a PvP archer that fights only at range. Start sets up the Arrow clip pair (plus freeze
 * and a Spine start handler on Spine units) and pools the dust puffs the same way the other units
 * do. Update walks toward fDeadLine while nothing is tracked and idles when something is. Once the
 * arrow cooldown has run out, it enters the arrow state against the nearest enemy. SpineFindTarget
 * then hands the projectile the arrow damage and the target.
 */
using UnityEngine;
using SmoothMoves;
using TargetPro;
using Spine.Unity;

/// <summary>
/// PVP_플레이어_궁수
/// </summary>
public class PVP_PlayerArcher : PVP_CharacterData
{
    public PlayerArrow weapawn_Arrow; //활 gameObject

    public override void Start()
    {
        base.Start();

        if ( SpineBoneAnim == null )
        {
            // Non-Spine archers get only the Arrow clip pair. Spine archers also get the freeze
            // pair and a start handler that fires the arrow when the clip named Attack begins.
            arrowNext = new QueuedPlay("Arrow", "Idle", ANIMSTATE.delay);
        }
        else
        {
            spineArrowNext    = new SpineQueuedPlay("Arrow", "Idle", ANIMSTATE.delay);
            spineFreezeNext = new SpineQueuedPlay("freeze", "Idle", ANIMSTATE.delay);

            SpineBoneAnim.state.Start += delegate(Spine.TrackEntry a)
            {
                if ( SpineBoneAnim.AnimationName == "Attack" )
                {
                    SpineFindTarget( AttackType.Attack );
                }
            };
        }

        // 위에서 변수에 저장해둔 Dust Spine
        for (int i = 0; i < pf_Dust.Length; i++)
        {
            // pf_Dust needs at least one entry, because the first puff's local position is saved
            // as the return point.
            pf_Dust[i].gameObject.SetActive(false);
        }

        // 최초 위치값을 저장해둔다
        dustPosition = pf_Dust[0].transform.localPosition;

        // 미리 분리해둔 스파인들을 돌면서
        foreach (Spine.Unity.SkeletonAnimation dust in pf_Dust)
        {
            // AnimationState 의 EventHandler 이벤트에 함수를 걸어준다 
            dust.state.Complete += delegate(Spine.TrackEntry a)
            {
                // A finished puff returns under the body at the saved position and is hidden,
                // ready for reuse.
                dust.transform.parent = SpineBoneAnim.transform;
                dust.transform.localPosition = dustPosition;

                dust.gameObject.SetActive(false);
            };
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Update()
    {
        if (Time.timeScale == 0)
        {
            StopCoroutine("MoveDustShow");
            coMoveDust = null;
            return;
        }

        if (_state == ANIMSTATE.knockback || _state == ANIMSTATE.freeze)
        {
            StopCoroutine("MoveDustShow");
            coMoveDust = null;
            return;
        }

        //승리나 패배상황
        if (MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.win ||
            MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.lose ||
            MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.draw)
        {
            // At the end of a match, the archer is forced to idle unless it is already dead.
            if (state != ANIMSTATE.die)
            {
                state = ANIMSTATE.idle;
            }
            return;
        }

        //데스 상황
        if (_state == ANIMSTATE.die)
        {
            diePosition.x = tMyTrans.position.x;
            diePosition.y = tMyTrans.position.y;
            tMyTrans.position = diePosition;
            // The HP bar is hidden as soon as death begins.
            pgb_HP.gameObject.SetActive(false);

            #region OldTextureMesh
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
                        pgb_HP.gameObject.SetActive(false);
                        gameObject.SetActive(false);
                    }
                }
            }
            else
            {//New Spine
                // The body colour moves toward outColor by a growing step each frame. The object
                // is deactivated once alpha is 0.01 or less.
                fDisAppearTime += Time.deltaTime * 0.1f;
                SpineBoneAnim.skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));

                if (SpineBoneAnim.Skeleton.a <= 0.01f)
                {
                    gameObject.SetActive(false);
                }
            }
            #endregion

            return;
        }


        // Walking follows the same deadline rule as the gunner: the local unit stops past
        // fDeadLine to the right, the enemy unit to the left. Only the arrow state blocks this
        // branch.
        if (tTracker.targets.Count == 0 && _state != ANIMSTATE.arrow )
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
        else if (_state != ANIMSTATE.arrow)
        {
            StopCoroutine("MoveDustShow");
            coMoveDust = null;

            state = ANIMSTATE.idle;
        }

        // The cooldown decreases only while positive, so it stops at or just below 0. Once it is
        // ready, the nearest target is chosen and the arrow state is set, with no range or side
        // check.
        if (fArrowdelayTime > 0)
        {
            fArrowdelayTime -= Time.deltaTime;
        }
        else
        {
            if (tTracker.targets.Count < 1)
                return;

            tAttackTarget = CheckNearEnemy();

            state = ANIMSTATE.arrow;
        }
    }

    #region 애니메이션 메서드
    /// <summary>
    /// 공격 애니메이션 이벤트
    /// </summary>
    /// <param name="attackType"></param>
    public override void SpineFindTarget(AttackType attackType)
    {
        // Called from the Spine start handler. It plays a random arrow sound, activates the
        // projectile, passes it the arrow damage as a string and shoots at the current target.
        if (attackType == AttackType.Attack)
        {
            Debug.Log("archer Shot");

            SoundPlayManager.playClip(source_Effect, clip_Arrow[Random.Range(0, clip_Arrow.Length)]);

            weapawn_Arrow.gameObject.SetActive(true);
            weapawn_Arrow.iDamage = mData.dataArrowDamage.Descryption();
            weapawn_Arrow.Shot(tAttackTarget);
        }
    }
    #endregion

    
}
