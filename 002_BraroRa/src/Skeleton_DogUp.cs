/*
 * Controls an upgraded dog-type skeleton with a single melee attack. Start queues the attack play,
 * swaps the Head texture from the Monster4 atlas on the non-Spine path, and arms the dust pool.
 * Update then works through an ordered series of checks each frame: pause, non-game reset, death
 * fade, movement based on tracked targets, and the attack timer that aims at the nearest enemy.
 */
using UnityEngine;
using Spine.Unity;

public class Skeleton_DogUp : SkeletonData {

	// Use this for initialization
	public override void Start () {

        base.Start();

        if (SpineBoneAnim == null)
        {
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);

            boneAnim.SwapBoneTexture("Head", "Monster4", "Head1", "Monster4", "Head2");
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
        // Zero time scale, knockback and tornado all freeze this unit's own logic for the frame.
        if (Time.timeScale == 0 ||
            this._state == ANIMSTATE.knockback ||
            this._state == ANIMSTATE.tornado
            )
            return;
        #endregion
        #region 게임 끝나면 초기화
        // When the game is not running, a living unit is set to idle and stops here. A dying one
        // continues to its fade.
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
            // The current x and y are kept while diePosition's stored z is reapplied, which pins
            // the corpse's depth during the fade.
            diePosition.x = tMyTrans.position.x;
            diePosition.y = tMyTrans.position.y;
            tMyTrans.position = diePosition;

            // A hidden renderer hides the HP bar. The object itself stays active until the fade
            // completes.
            if (!GetComponent<Renderer>().enabled)
                pgb_HP.gameObject.SetActive(false);

            // On the non-Spine path the fade waits until boneAnim stops playing, which lets the
            // death animation finish first.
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
                // The Spine path starts fading immediately, without waiting for an animation to
                // end, and writes a debug line on every fading frame.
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
            return; }

        #endregion
        #region 적이없을경우, 공격 중에는 걷지 않는다.
        // A target in range stops walking. An attack already under way is never interrupted by
        // this section.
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
        // The delay only ticks down here. Once it is spent, each frame with targets re-selects the
        // nearest enemy and re-enters attack.
        if (fAttackdelayTime > 0f)
        {
            fAttackdelayTime -= Time.deltaTime;
        }
        else if (this.tTracker.targets.Count > 0)
        {
            // CheckNearEnemy is reached only when the tracker holds at least one target.
            tAttackTarget = this.CheckNearEnemy();
            state = ANIMSTATE.attack;

            //인스펙터에서 Tracker가 끊길때 때리면 때림.
            if (!GetComponent<Renderer>().enabled)
                tAttackTarget.SendMessage("Hit", int.Parse(mData.dataAttackDamage.Descryption()), SendMessageOptions.DontRequireReceiver);
        }
        #endregion
    }
}
