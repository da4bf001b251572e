/*
 * Drives a dog-type skeleton unit that has only a melee attack. Start builds the queued attack
 * play and arms the dust pool. Update runs every frame as a chain of early returns: pause states,
 * then non-game states, then the death fade, then walking or idling based on the tracker's
 * targets, and last the attack countdown that picks the nearest tracked enemy.
 */
using UnityEngine;
using Spine.Unity;

public class Skeleton_Dog : SkeletonData {

	// Use this for initialization
	public override void Start () {

        base.Start();

        if (SpineBoneAnim == null)
        {
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
        }
        else
        {
            spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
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

    public override void Update()
    {
        #region 정지
        // While the game is paused, or the unit is in knockback or tornado, all per-frame logic is
        // skipped.
        if (Time.timeScale == 0 ||
            this._state == ANIMSTATE.knockback ||
            this._state == ANIMSTATE.tornado
            )
            return;
        #endregion
        #region 게임 끝나면 초기화
        // Outside the game state every living unit is forced to idle. Dying units fall through so
        // their fade can finish.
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
            // Only x and y are copied, so the z already stored in diePosition is reapplied on each
            // dying frame.
            diePosition.x = tMyTrans.position.x;
            diePosition.y = tMyTrans.position.y;
            tMyTrans.position = diePosition;

            if (!GetComponent<Renderer>().enabled)
                pgb_HP.gameObject.SetActive(false);

            if (SpineBoneAnim == null)
            {
                if (!boneAnim.isPlaying)
                {
                    boneAnim.updateColors = true;

                    // The lerp factor grows by a tenth of the frame time and is applied to the
                    // already faded colour, so the fade speeds up. At 60 fps it rises about 0.0017
                    // per frame and reaches about 0.1 after one second.
                    fDisAppearTime += Time.deltaTime * 0.1f;
                    boneAnim.mMeshColor = Color.Lerp(boneAnim.mMeshColor, outColor, fDisAppearTime);
                    // The object is deactivated only after alpha drops to 0.01 or lower, which
                    // requires outColor's alpha to be at or below that value.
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
        // With no tracked targets the unit advances, and with targets it stands idle. An attack in
        // progress keeps its state in either case.
        if (this.tTracker.targets.Count == 0 && this._state != ANIMSTATE.attack)
        {
            state = ANIMSTATE.walk;
            Walk();
        }
        else if (this._state != ANIMSTATE.attack)
        {
            state = ANIMSTATE.idle;
        }
        #endregion
        #region 공격
        // This method only counts the delay down. While the delay is at or below zero, the attack
        // branch runs on every frame that has targets.
        if (fAttackdelayTime > 0f)
        {
            fAttackdelayTime -= Time.deltaTime;
        }
        else if (this.tTracker.targets.Count > 0)
        {
            tAttackTarget = this.CheckNearEnemy();
            state = ANIMSTATE.attack;

            //인스펙터에서 Tracker가 끊길때 때리면 때림.
            if (!GetComponent<Renderer>().enabled)
                tAttackTarget.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
        }
        #endregion
    }
}
