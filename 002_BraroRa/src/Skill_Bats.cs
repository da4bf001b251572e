/*
 * A timed area skill. When allowed, SkillOn activates it, places it at an offset from the player,
 * puts the player into the skill state and starts EnemyHit. Every half second, EnemyHit sends Hit
 * with the decoded damage to each tracked target until the decoded duration is used up, then
 * clears its particles and deactivates.
 */
using System.Collections;
using TargetPro;
using UnityEngine;

public class Skill_Bats : SkillData
{
    public Player player;

    public TargetTracker tTracker;

    private Transform tMyTrans;

    private Vector3 vOnPosition;

    private void OnEnable()
    {
        if (this.tMyTrans == null)
        {
            this.tMyTrans = base.transform;
        }
    }

    public override bool SkillOn()
    {
        if (this.player.SpineBoneAnim.AnimationName == "Death")
        {
            return false;
        }
        if (!this.player.isPossibleSkill())
        {
            return false;
        }
        base.gameObject.SetActive(true);
        base.SkillOn();
        // The 1 subtracted here is added back when the coroutine starts, so EnemyHit receives the
        // full duration: a duringtime of 3 gives 3.
        float hitTime = float.Parse(this.mData.duringtime.Descryption()) - 1f;
        this.vOnPosition = this.player.tMyTrans.position;
        this.vOnPosition.x -= 10f;
        this.vOnPosition.y += 5f;
        this.vOnPosition.z -= 10f;
        this.tMyTrans.position = this.vOnPosition;
        this.player.state = CharacterData.ANIMSTATE.skill;
        base.StartCoroutine("EnemyHit", hitTime + 1f);
        return true;
    }

    private IEnumerator EnemyHit(float _time)
    {
        float timer = 0f;
        int damage = int.Parse(this.mData.damage.Descryption());
        // Duration is counted in ticks rather than measured. A duration of 3 gives six volleys, at
        // 0.5 s through 3.0 s. A duration that is not a multiple of 0.5 rounds up, so 2.2 gives
        // five, and zero or less gives none.
        while (timer < _time)
        {
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < this.tTracker.targets.Count; i++)
            {
                this.tTracker.targets[i].transform.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
            }
            timer += 0.5f;
        }
        // Needs a ParticleSystem on this object; clearing it before deactivation stops leftover
        // particles from showing when the skill is next enabled.
        base.GetComponent<ParticleSystem>().Clear();
        base.gameObject.SetActive(false);
        yield break;
    }
}
