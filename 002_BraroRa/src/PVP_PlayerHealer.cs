/*
 * A PVP healer unit that each frame takes the first unit from PlayerCheck or EnemyCheck, depending
 * on its side, as its heal target. It walks until that target is close enough, then switches to
 * the heal state and sends Hit with its decoded attack damage to the chosen target. Start builds
 * the queued heal and freeze animations for the legacy or Spine rig, and wires each dust effect to
 * return to the Spine bone and hide when its animation completes. OnEnable places the unit at its
 * side's start position. CheckRowHpPlayer refines the target by scanning the TargetTracker for the
 * lowest HP fraction, and FindTarget delivers the heal on a HealEnd animation event.
 */
using System;
using UnityEngine;
using Spine.Unity;

public class PVP_PlayerHealer : PVP_CharacterData
{
    private Transform tHealTarget;

    private Vector3 vDistanceTarget;

    /// <summary>
    /// Compared against sqrMagnitude, so this is a squared distance: 200 corresponds to about 14.1
    /// world units.
    /// </summary>
    public float fHealDistance = 200f;

    public override void Start()
    {
        base.Start();
        // A null SpineBoneAnim selects the legacy bone-animation path, and each path fills its own
        // queued-play fields.
        if (this.SpineBoneAnim == null)
        {
            this.healNext = new PVP_CharacterData.QueuedPlay("Heal", "Idle", PVP_CharacterData.ANIMSTATE.delay);
        }
        else
        {
            this.spineHealNext = new PVP_CharacterData.SpineQueuedPlay("Heal", "Idle", PVP_CharacterData.ANIMSTATE.delay);
            this.spineFreezeNext = new PVP_CharacterData.SpineQueuedPlay("freeze", "Idle", PVP_CharacterData.ANIMSTATE.delay);
        }
        for (int i = 0; i < this.pf_Dust.Length; i++)
        {
            this.pf_Dust[i].gameObject.SetActive(false);
        }
        // Every dust effect reuses the first one's local position as its reset point, so an empty
        // pf_Dust array throws here.
        this.dustPosition = this.pf_Dust[0].transform.localPosition;
        Spine.Unity.SkeletonAnimation[] array = this.pf_Dust;
        for (int j = 0; j < array.Length; j++)
        {
            Spine.Unity.SkeletonAnimation dust = array[j];
            // dust is declared inside the loop body, so each handler captures its own effect and
            // resets the one that finished rather than the last in the array.
            dust.state.Complete += delegate(Spine.TrackEntry state)
            {
                // Reparents the effect back under the Spine rig and restores the saved offset
                // before hiding it, so it is ready to be shown again.
                dust.transform.parent = this.SpineBoneAnim.transform;
                dust.transform.localPosition = this.dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
        {
            this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosMyUnit;
            this.fDeadLine = MonoSingleton<PVP_GameInterface>.inst.fEndPosMyUnit;
        }
        else
        {
            this.respawnPosition.x = MonoSingleton<PVP_GameInterface>.inst.fStartPosEnemyUnit;
            this.fDeadLine = MonoSingleton<PVP_GameInterface>.inst.fEndPosEnemyUnit;
        }
        this.respawnPosition.y = -9.25f;
        // Depth is derived from height: -1 + 0.1 × -9.25 gives z = -1.925.
        this.respawnPosition.z = -1f + 0.1f * this.respawnPosition.y;
        this.tMyTrans.position = this.respawnPosition;
        // Clearing the target makes the unit choose afresh after respawn instead of keeping a
        // target from its previous life.
        this.tHealTarget = null;
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Update()
    {
        // Paused time, knockback and freeze only stop the dust coroutine; no cooldown, movement or
        // healing runs on those frames.
        if (Time.timeScale == 0f || this._state == PVP_CharacterData.ANIMSTATE.knockback || this._state == PVP_CharacterData.ANIMSTATE.freeze)
        {
            base.StopCoroutine("MoveDustShow");
            this.coMoveDust = null;
        }
        else if (MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.win || MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.lose || MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.draw)
        {
            // After the match ends, living units are held idle, and a unit already in die is left
            // untouched.
            if (this.state != PVP_CharacterData.ANIMSTATE.die)
            {
                this.state = PVP_CharacterData.ANIMSTATE.idle;
            }
        }
        else
        {
            if (this.fAttackdelayTime > 0f)
            {
                // The attack cooldown counts down only on frames where the match is running and
                // the unit is free to act.
                this.fAttackdelayTime -= Time.deltaTime;
            }
            if (this._state == PVP_CharacterData.ANIMSTATE.heal)
            {
                base.StopCoroutine("MoveDustShow");
                this.coMoveDust = null;
            }
            else if (this._state == PVP_CharacterData.ANIMSTATE.die)
            {
                // Only x and y are refreshed from the current position, so the unit keeps whatever
                // z diePosition already held while it fades.
                this.diePosition.x = this.tMyTrans.position.x;
                this.diePosition.y = this.tMyTrans.position.y;
                this.tMyTrans.position = this.diePosition;
                this.pgb_HP.gameObject.SetActive(false);
                if (this.SpineBoneAnim == null)
                {
                    // The legacy rig fades only after its current animation has stopped playing.
                    if (!this.boneAnim.isPlaying)
                    {
                        this.boneAnim.updateColors = true;
                        // The growing fDisAppearTime is the Lerp factor toward outColor, so the
                        // fade speeds up over time; at 60 fps it grows by about 0.0017 per frame.
                        // The unit deactivates once alpha is at or below 0.01.
                        this.fDisAppearTime += Time.deltaTime * 0.1f;
                        this.boneAnim.mMeshColor = Color.Lerp(this.boneAnim.mMeshColor, this.outColor, this.fDisAppearTime);
                        if (this.boneAnim.mMeshColor.a <= 0.01f)
                        {
                            this.boneAnim.updateColors = false;
                            this.pgb_HP.gameObject.SetActive(false);
                            base.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    this.fDisAppearTime += Time.deltaTime * 0.1f;
                    this.SpineBoneAnim.skeleton.SetColor(Color.Lerp(this.SpineBoneAnim.Skeleton.GetColor(), this.outColor, this.fDisAppearTime));
                    if (this.SpineBoneAnim.Skeleton.a <= 0.01f)
                    {
                        base.gameObject.SetActive(false);
                    }
                }
            }
            else if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
            {
                // With no units listed for this side, the healer does nothing this frame.
                if (MonoSingleton<PlayerCheck>.inst.listUnits.Count <= 0)
                {
                    return;
                }
                // GetFirstUnit supplies the default target, and CheckRowHpPlayer may replace it
                // with a more injured tracked unit.
                this.tHealTarget = MonoSingleton<PlayerCheck>.inst.GetFirstUnit();
                this.vDistanceTarget = this.tHealTarget.position - this.tMyTrans.position;
                // When the unit is far and not already healing, it heals the most injured tracked
                // unit if any is below full HP; otherwise it walks forward.
                if (this.vDistanceTarget.sqrMagnitude > this.fHealDistance && this._state != PVP_CharacterData.ANIMSTATE.heal)
                {
                    if (this.CheckRowHpPlayer(true))
                    {
                        this.state = PVP_CharacterData.ANIMSTATE.heal;
                        // Hit is sent directly only while this object's Renderer is disabled; with
                        // the renderer enabled, FindTarget's HealEnd path is what sends it.
                        if (!base.GetComponent<Renderer>().enabled && this.tHealTarget.name != "Castle_CENTER")
                        {
                            this.tHealTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else
                    {
                        this.state = PVP_CharacterData.ANIMSTATE.walk;
                        this.Walk();
                    }
                }
                else if (this.vDistanceTarget.sqrMagnitude <= this.fHealDistance)
                {
                    this.CheckRowHpPlayer(false);
                    this.state = PVP_CharacterData.ANIMSTATE.heal;
                    if (!base.GetComponent<Renderer>().enabled)
                    {
                        if (this.ePvp_TYPE == PVP_CharacterData.PVP_TYPE.MyUnit)
                        {
                            // In this in-range branch the excluded castle name is MYCastle, while
                            // the far branch above excludes Castle_CENTER.
                            if (this.tHealTarget.name != "MYCastle")
                            {
                                this.tHealTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
                            }
                        }
                        else if (this.tHealTarget.name != "EnemyCastle")
                        {
                            this.tHealTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
            else
            {
                // Mirror of the branch above for the other side, reading its units from
                // EnemyCheck.
                if (MonoSingleton<EnemyCheck>.inst.listUnits.Count <= 0)
                {
                    return;
                }
                this.tHealTarget = MonoSingleton<EnemyCheck>.inst.GetFirstUnit();
                this.vDistanceTarget = this.tHealTarget.position - this.tMyTrans.position;
                if (this.vDistanceTarget.sqrMagnitude > this.fHealDistance && this._state != PVP_CharacterData.ANIMSTATE.heal)
                {
                    if (this.CheckRowHpPlayer(true))
                    {
                        this.state = PVP_CharacterData.ANIMSTATE.heal;
                        if (!base.GetComponent<Renderer>().enabled && this.tHealTarget.name != "Castle_CENTER")
                        {
                            this.tHealTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    else
                    {
                        this.state = PVP_CharacterData.ANIMSTATE.walk;
                        this.Walk();
                    }
                }
                else if (this.vDistanceTarget.sqrMagnitude <= this.fHealDistance)
                {
                    this.CheckRowHpPlayer(false);
                    this.state = PVP_CharacterData.ANIMSTATE.heal;
                    if (!base.GetComponent<Renderer>().enabled && this.tHealTarget.name != "Castle_CENTER")
                    {
                        this.tHealTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    public override void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
        // Heals whatever tHealTarget holds at the moment the HealEnd event fires, which may have
        // changed since the heal state began.
        if (userTriggerEvent.tag == "HealEnd")
        {
            this.tHealTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Picks the tracked PVP_CharacterData with the lowest fHpPercent below a threshold and returns
    /// true if one was found. The threshold is 1.0 when the target is too far, and 0.5 when the
    /// current target is above 0.9. Example: for a far target with tracked units at 0.8 and 0.4,
    /// the unit at 0.4 becomes the target and the method returns true. If every unit is at 1.0,
    /// nothing changes and it returns false.
    /// </summary>
    private bool CheckRowHpPlayer(bool isTargetTooFar)
    {
        if (isTargetTooFar)
        {
            float lowestHp = 1f;
            for (int i = 0; i < this.tTracker.targets.Count; i++)
            {
                PVP_CharacterData candidate = this.tTracker.targets[i].transform.GetComponent<PVP_CharacterData>();
                // A strict comparison means the first unit found wins a tie, and objects without
                // PVP_CharacterData are skipped.
                if (candidate != null && lowestHp > candidate.fHpPercent)
                {
                    lowestHp = candidate.fHpPercent;
                    this.tHealTarget = candidate.transform;
                }
            }
            // The exact float comparison holds because lowestHp is only ever the initial literal
            // or a copied fHpPercent.
            if (lowestHp != 1f)
            {
                return true;
            }
        }
        else if (this.tHealTarget.GetComponent<PVP_CharacterData>().fHpPercent > 0.9f)
        {
            float lowestHp = 0.5f;
            for (int j = 0; j < this.tTracker.targets.Count; j++)
            {
                PVP_CharacterData candidate = this.tTracker.targets[j].transform.GetComponent<PVP_CharacterData>();
                if (candidate != null && lowestHp > candidate.fHpPercent)
                {
                    lowestHp = candidate.fHpPercent;
                    this.tHealTarget = candidate.transform;
                }
            }
            if (lowestHp != 0.5f)
            {
                return true;
            }
        }
        return false;
    }
}
