/*
 * Drives a healer unit that follows the first player unit and heals whichever tracked ally has the
 * lowest HP. Update picks the target and chooses between walking and the heal state. The heal
 * amount is sent as a "Hit" message, either when the SmoothMoves "HealEnd" trigger reaches
 * FindTarget or at once while this object's Renderer is disabled. CheckRowHpPlayer switches
 * targets and reports whether someone needs healing. Like the other units, the healer poses on
 * game over and fades out on death.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class PlayerHealer : CharacterData {
    Transform tHealTarget;
    Vector3 vDistanceTarget;
    /// <summary>
    /// Compared with a squared distance, so 200 means a reach of about 14.1 units.
    /// </summary>
    public float fHealDistance = 200f;

    public override void Start()
    {
        base.Start();
        if (SpineBoneAnim == null)
            healNext = new QueuedPlay("Heal", "Idle", ANIMSTATE.delay);
        else
            spineHealNext = new SpineQueuedPlay("Heal", "Idle", ANIMSTATE.delay);

        for (int i = 0; i < pf_Dust.Length; i++)
            pf_Dust[i].gameObject.SetActive(false);
        dustPosition = pf_Dust[0].transform.localPosition;

        foreach (SkeletonAnimation dust in pf_Dust)
        {
            dust.state.Complete += delegate (TrackEntry trackEntry) {
                dust.transform.parent = SpineBoneAnim.transform;
                dust.transform.localPosition = dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
    }

    public override void OnEnable() {
        base.OnEnable();
        respawnPosition.y = -9.25f;
        // With y = -9.25, z = -1 - 0.925 = -1.925.
        respawnPosition.z = -1f + 0.1f * respawnPosition.y;
        tMyTrans.position = respawnPosition;
        GameInterface.inst.isPossibleHealer = false;
        tHealTarget = null;
    }

    public override void OnDisable(){
        base.OnDisable();
        GameInterface.inst.isPossibleHealer = true;
    }

    public override void Update() {
        if (Time.timeScale == 0)
            return;
        if (GameInterface.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die && GameInterface.inst.gameState != default(GAMESTATE))
        {
            if (GameInterface.inst.gameState == GAMESTATE.lose)
                state = ANIMSTATE.idle;
            else
                state = ANIMSTATE.win;

            return;
        }

        if (GameInterface.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die)
        {
            state = ANIMSTATE.idle;
            return;
        }

        if (fAttackdelayTime > 0f)
        {
            fAttackdelayTime -= Time.deltaTime;
        }

        // Once healing starts, the unit stays put until the heal state ends; only the delay
        // countdown above keeps running.
        if (_state == ANIMSTATE.heal)
        {
            StopCoroutine("MoveDustShow");
            coMoveDust = null;
            return;
        }

        if (Unit != null) {
            float fDistance = Vector2.Distance(transform.position, GameInterface.inst.managerPlayer.transform.position);

            if (fDistance > 30 && transform.position.x < GameInterface.inst.managerPlayer.transform.position.x && GameInterface.inst.managerPlayer.transform.position.x > 15f)
            {
                Unit.transform.localPosition = Vector3.zero.sXY(50, Mathf.Clamp(-110 + 30 / fDistance * 220, -110, 110));
                Unit.gameObject.SetActive(true);
            }
            else
                Unit.gameObject.SetActive(false);
        }

        // Dying keeps x and y fixed, hides the HP bar and fades the skeleton or mesh toward
        // outColor until alpha is 0.01 or less, then deactivates the unit.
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

            Unit.gameObject.SetActive(false);
            return;
        }

        if (GameInterface.inst.gameState == GAMESTATE.lose)
        {
            return;
        }

        // The first unit from PlayerCheck is the default target and the anchor for the distance
        // test.
        tHealTarget = PlayerCheck.inst.GetFirstUnit();
        vDistanceTarget = tHealTarget.position - tMyTrans.position;

        if (vDistanceTarget.sqrMagnitude > fHealDistance && _state != ANIMSTATE.heal)
        {
            // Out of reach: heal the lowest tracked ally below full HP if there is one, otherwise
            // walk.
            if (CheckRowHpPlayer(true))
            {
                state = ANIMSTATE.heal;

                // While the Renderer is off, the amount is applied at once, except to a target
                // named "Castle_CENTER"; int.Parse throws if the string is not an integer.
                if (!GetComponent<Renderer>().enabled && tHealTarget.name != "Castle_CENTER")
                {
                    tHealTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                state = ANIMSTATE.walk;
                Walk();
            }
        }
        else if (vDistanceTarget.sqrMagnitude <= fHealDistance)
        {
            // In reach: the result is ignored, but a first unit above 90% HP may be swapped for a
            // tracked ally below 50%.
            CheckRowHpPlayer(false);

            state = ANIMSTATE.heal;

            if (!GetComponent<Renderer>().enabled && tHealTarget.name != "Castle_CENTER")
            {
                tHealTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    /// <summary>
    /// Applies the heal amount to the current target when the "HealEnd" user trigger fires;
    /// DontRequireReceiver skips objects without a Hit method.
    /// </summary>
    public override void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
        if (userTriggerEvent.tag == "HealEnd")
        {
            tHealTarget.SendMessage("Hit", int.Parse(this.mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Returns true and retargets only when a tracked ally is below the threshold, picking the
    /// lowest. In the far case the threshold is 1: allies at 0.8 and 0.3 end on the 0.3 one and
    /// return true, while all allies at 1.0 return false. The near case runs only if the current
    /// target is above 0.9 and uses a threshold of 0.5, so allies at 0.6 and 0.4 pick the 0.4 one.
    /// </summary>
    bool CheckRowHpPlayer(bool isTargetTooFar)
    {
        if (isTargetTooFar)
        {
            float tempHP = 1f;

            for (int i = 0; i < tTracker.targets.Count; i++)
            {
                CharacterData target = tTracker.targets[i].transform.GetComponent<CharacterData>();

                if (target != null && tempHP > target.fHpPercent)
                {
                    tempHP = target.fHpPercent;
                    tHealTarget = target.transform;
                }
            }
            // Any ally below 1 moves tempHP off its starting value, so this test marks that a
            // target was found.
            if (tempHP != 1f)
                return true;
        }
        else if (tHealTarget.GetComponent<CharacterData>().fHpPercent > 0.9f)
        {
            float tempHP = 0.5f;

            for (int i = 0; i < tTracker.targets.Count; i++)
            {
                CharacterData target = tTracker.targets[i].transform.GetComponent<CharacterData>();

                if (target != null && tempHP > target.fHpPercent)
                {
                    tempHP = target.fHpPercent;
                    tHealTarget = target.transform;
                }
            }

            if (tempHP != 0.5f)
                return true;
        }

        return false;
    }
}
