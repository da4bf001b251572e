/*
 * A skeleton king enemy that builds queued Attack and Spear animations for whichever animation
 * system is present and hides its dust effects. Each dust effect returns to its starting spot
 * under the Spine bone object when its animation completes. Damage is dealt when an Attack or
 * Spear collider enters a capsule collider, and the knockback, tornado and updown reactions do
 * nothing.
 */
using UnityEngine;

public class Skeleton_King : SkeletonData
{
    public override void Start()
    {
        base.Start();

        // Only one pair of queued plays is built, chosen by whether a Spine animation is present.
        if (SpineBoneAnim == null) {
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
            spearNext = new QueuedPlay("Spear", "Idle", ANIMSTATE.delay);
        }
        else {
            spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
            spineSpearNext = new SpineQueuedPlay("Spear", "Idle", ANIMSTATE.delay);
        }

        foreach (Spine.Unity.SkeletonAnimation ani in pf_Dust) { ani.gameObject.SetActive(false); }
        // pf_Dust must hold at least one element, because the first dust object's local position
        // is the reset position for all of them.
        dustPosition = pf_Dust[0].transform.localPosition;

        foreach (var dust in pf_Dust)
        {
            dust.state.Complete += delegate {
                dust.transform.parent         = SpineBoneAnim.transform;
                dust.transform.localPosition  = dustPosition;
                dust.gameObject.SetActive(false);
            };
        }
    }

    public override void AttackEnemy(SmoothMoves.ColliderTriggerEvent ColliderEvent)
    {
        if (ColliderEvent.tag != "Attack" && ColliderEvent.tag != "Spear") { return; }

        // Only trigger entries into a capsule collider deal damage; the stored damage goes through
        // Descryption and int.Parse, so a non-numeric result throws.
        if (ColliderEvent.triggerType == SmoothMoves.ColliderTriggerEvent.TRIGGER_TYPE.OnTriggerEnter && ColliderEvent.otherCollider.GetType() == typeof(CapsuleCollider))
        {
            ColliderEvent.otherCollider.SendMessage("Hit", int.Parse(TextMeshExtension.Descryption(this.mData.dataAttackDamage)), SendMessageOptions.DontRequireReceiver);
        }
    }

    #region ##### Virtual Function #####

    /// <summary>
    /// These coroutines end at once, so the king ignores these effects.
    /// </summary>
    public override System.Collections.IEnumerator KnockBack() { yield break; }
    public override System.Collections.IEnumerator TornadoOn(Transform tor) { yield break; }
    public override void TornadoOff() { }
    public override System.Collections.IEnumerator Updown() { yield break; }

    #endregion
}
