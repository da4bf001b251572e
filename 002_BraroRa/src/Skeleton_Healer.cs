/*
 * Controls a healer skeleton that follows the first unit returned by EnemyCheck instead of the
 * tracker's targets. On each frame Update selects that unit, measures the squared distance to it,
 * and walks while out of range. Once the attack delay is spent and the unit is in range, it
 * switches to the heal state. The Hit message is sent straight away if the renderer is hidden, or
 * otherwise when the animation raises a HealEnd event.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Skeleton_Healer : SkeletonData 
{

    Transform tHealTarget;
    Vector3 vDistanceTarget;
    /// <summary>
    /// This is compared with sqrMagnitude, so 200 means a radius of about 14.14 units. A target
    /// offset by (10, 10, 0) gives exactly 200 and counts as in range.
    /// </summary>
    public float fHealDistance = 200f;
    /// <summary>
    /// In this class the two lists are only emptied, in OnEnable, each time the object is enabled.
    /// </summary>
    List<Transform> listTargeted = new List<Transform>();
    List<CharacterData> listHealTarget = new List<CharacterData>();
    // Use this for initialization
    public override void Start()
    {

        base.Start();
        if (SpineBoneAnim == null)
        {
            healNext = new QueuedPlay("Heal", "Idle", ANIMSTATE.delay);
        }
        else
        {
            spineHealNext = new SpineQueuedPlay("Heal", "Idle", ANIMSTATE.delay);
        }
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

    public override void OnEnable()
    {
        base.OnEnable();

        listTargeted.Clear();
        listHealTarget.Clear();
    }

    public override void Update()
    {
        #region 정지
        // Freeze is added to knockback and tornado as a state in which this healer does nothing.
        if (Time.timeScale == 0 ||
            this._state == ANIMSTATE.knockback ||
            this._state == ANIMSTATE.tornado ||
            this._state == ANIMSTATE.freeze
            )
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
            return; 
        }

        #endregion
        #region 적이없을경우, 공격 중에는 걷지 않는다.
        // The target is chosen again on every frame, so the HealEnd handler sends to whichever
        // unit the latest Update picked.
        tHealTarget = MonoSingleton<EnemyCheck>.inst.GetFirstUnit();
        vDistanceTarget = tHealTarget.position - this.tMyTrans.position;
        // Walking requires the target to be out of range and the state to be neither idle nor
        // heal, so an idle healer is not started walking by this check.
        if (vDistanceTarget.sqrMagnitude > fHealDistance && _state != ANIMSTATE.idle && this._state != ANIMSTATE.heal)
        {
            state = ANIMSTATE.walk;
            Walk();
        }
        #endregion
        #region 공격
        // The delay is only counted down here. After it runs out, every in-range frame re-enters
        // the heal state.
        if (fAttackdelayTime > 0f)
        {
            fAttackdelayTime -= Time.deltaTime;
        }
        else if (vDistanceTarget.sqrMagnitude <= fHealDistance)
        {
            // The heal is delivered as a Hit message that carries the parsed attack-damage value.
            // int.Parse throws if that text is not an integer.
            state = ANIMSTATE.heal;
            if (!GetComponent<Renderer>().enabled)
                tHealTarget.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
        }
        #endregion
    }

    /// <summary>
    /// On the HealEnd animation event the Hit message goes to the current tHealTarget, which must
    /// already have been set by an earlier Update.
    /// </summary>
    public override void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
        if (userTriggerEvent.tag == "HealEnd")
        {
            tHealTarget.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
        }
    }
}
