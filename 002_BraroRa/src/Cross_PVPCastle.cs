/*
 * PVP castle unit that shoots arrows at tracked targets. Start picks the idle set by decoded level
 * and hooks the Spine animation-start event, so each Attack animation fires an arrow through
 * SpineFindTarget. Outside the game and ready states, Update shows idle on a loss and win
 * otherwise. During play it idles until fArrowdelayTime runs out, then aims at the nearest tracked
 * enemy and switches to the arrow state.
 */
using UnityEngine;
using System;
using SmoothMoves;


public class Cross_PVPCastle : PVP_CharacterData
{
    public PlayerArrow weapawn_Arrow;

    
    public override void Start()
    {
        Debug.Log("strType ? : " + TextMeshExtension.Descryption(strType) + "   Level ? : " + int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(strType))) + "mdata ? : " + TextMeshExtension.Descryption(mData.dataLevel));
        base.Start();
        // Levels above 9, decoded from mData.dataLevel, use the Idle2 set. Level 10 queues Idle2,
        // while level 9 gets the plain Idle.
        if (int.Parse(TextMeshExtension.Descryption(mData.dataLevel)) > 9)
        {
            Debug.Log("IDLE2???????????????????????????????");
            spineArrowNext = new SpineQueuedPlay("Arrow", "Idle2", PVP_CharacterData.ANIMSTATE.idle2);
            SpineBoneAnim.AnimationName = "Idle2";
        }
        else
        {
            spineArrowNext = new SpineQueuedPlay("Arrow", "Idle", PVP_CharacterData.ANIMSTATE.delay);
            
        }
        // The shot fires when an animation named Attack starts playing.
        SpineBoneAnim.state.Start += a =>
                {
                    if (SpineBoneAnim.AnimationName == "Attack")
                    {
                        SpineFindTarget(AttackType.Attack);
                    }

                };
    }

    public override void OnEnable()
    {

        base.OnEnable();
    }

    public override void Update()
    {
        // Nothing advances while the game is paused.
        if (Time.timeScale == 0) { return; }

        // A dead castle keeps its die state. Otherwise, any state other than game or ready counts
        // as finished.
        if (MonoSingleton<PVP_GameInterface>.inst.gameState != PVP_GAMESTATE.game && _state != ANIMSTATE.die && MonoSingleton<PVP_GameInterface>.inst.gameState != PVP_GAMESTATE.ready)
        {
            if (MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.lose)
            {
                state = ANIMSTATE.idle;

            }
            else
            {
                state = ANIMSTATE.win;
            }
            return;
        }
        else
        {
            if (tTracker.targets.Count == 0)
            {
                if (_state != ANIMSTATE.arrow)
                {
                    if (int.Parse(TextMeshExtension.Descryption(mData.dataLevel)) > 9)
                    {
                        state = ANIMSTATE.idle2;
                    }
                    else
                    {
                        state = ANIMSTATE.idle;
                    }
                }
            }
            else
            {
                if (_state != ANIMSTATE.arrow)
                {
                    if (int.Parse(TextMeshExtension.Descryption(mData.dataLevel)) > 9)
                    {
                        state = ANIMSTATE.idle2;
                    }
                    else
                    {
                        state = ANIMSTATE.idle;
                    }
                }

            }
            // The cooldown counts down by deltaTime. Once it is at or below zero, a shot starts
            // whenever a target is tracked.
            if (fArrowdelayTime > 0)
            {
                fArrowdelayTime -= Time.deltaTime;
            }
            else
            {
                if (tTracker.targets.Count > 0)
                {
                    tAttackTarget = CheckNearEnemy();

                    state = ANIMSTATE.arrow;
                }
            }
        }


    }

    /// <summary>
    /// Left empty, so the SmoothMoves trigger event does nothing here. Shots come only from the
    /// Spine hook set in Start.
    /// </summary>
    public override void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
       
    }


    public override void SpineFindTarget(AttackType attackType)
    {
        if (attackType == AttackType.Attack)
        {
            Debug.Log("Castle Shot");
            weapawn_Arrow.gameObject.SetActive(true);
            // Damage is passed as the result of decoding mData.dataArrowDamage.
            weapawn_Arrow.iDamage = TextMeshExtension.Descryption(mData.dataArrowDamage);
            weapawn_Arrow.isKnockback = true;
            if (int.Parse(TextMeshExtension.Descryption(mData.dataLevel)) > 9)
            {
                weapawn_Arrow.isFire = true;
            }

            // Random.Range(0, 100) yields 0 to 99, so the freeze chance is (29 + level) percent.
            // Level 5 gives 34%, and level 71 or higher always freezes.
            if (UnityEngine.Random.Range(0, 100) < 29 + int.Parse(TextMeshExtension.Descryption(mData.dataLevel)))
            {
                weapawn_Arrow.isFreeze = true;
            }
            else
            {
                weapawn_Arrow.isFreeze = false;
            }
            weapawn_Arrow.Shot(tAttackTarget);
        }
    }
}
