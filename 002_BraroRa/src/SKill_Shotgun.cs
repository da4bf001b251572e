/*
 * A skill that refuses to fire while the player's Spine animation is Death or isPossibleSkill is
 * false. Otherwise it runs the base activation, passes its data to the player's SkillShotGun by
 * reference, and returns true.
 */
using UnityEngine;

public class SKill_Shotgun : SkillData
{
    public Player player;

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
        base.SkillOn();
        this.player.SkillShotGun(ref this.mData);
        return true;
    }
}
