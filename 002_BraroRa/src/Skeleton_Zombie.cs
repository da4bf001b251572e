/*
 * A zombie enemy that builds a queued Attack animation and prepares dust effects the same way as
 * the king, then runs its own per-frame logic in Update. Update stops while paused or in
 * knockback, tornado or freeze, and holds a living zombie idle outside gameplay. After death it
 * fades the body out until it is hidden. Otherwise it walks when no targets are tracked, idles
 * when they are, and attacks the nearest target once the attack delay has run down. Its knockback,
 * tornado and updown coroutines end at once.
 */
using UnityEngine;
using Spine.Unity;

public class Skeleton_Zombie : SkeletonData
{
    public override void Start()
    {
        base.Start();

        if (SpineBoneAnim == null) {
            attackNext = new QueuedPlay("Attack", "Idle", ANIMSTATE.delay);
        }
        else {
            spineAttackNext = new SpineQueuedPlay("Attack", "Idle", ANIMSTATE.delay);
        }

        foreach (Spine.Unity.SkeletonAnimation ani in pf_Dust) { ani.gameObject.SetActive(false); }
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

    public override void Update()
    {
        if (Time.timeScale == 0) { return; }

        // In knockback, tornado or freeze the zombie does nothing this frame.
        if (Time.timeScale == 0 || (_state == SkeletonData.ANIMSTATE.knockback || _state == SkeletonData.ANIMSTATE.tornado || _state == SkeletonData.ANIMSTATE.freeze)) { return; }

        // Only a living zombie is forced idle here; a dead one keeps fading.
        if (GameInterface.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die) {
            state = ANIMSTATE.idle; return;
        }

            // Only x and y are copied, so diePosition.z fixes the depth while dead.
            if (_state == SkeletonData.ANIMSTATE.die) {
            diePosition.x   = tMyTrans.position.x;
            diePosition.y   = tMyTrans.position.y;
            tMyTrans.position   = diePosition;

            if (GetComponent<Renderer>().enabled == false) { pgb_HP.gameObject.SetActive(false); }

            if (SpineBoneAnim == null)
            {
                // The bone-animated fade waits until the death animation has stopped.
                if (!boneAnim.isPlaying) {
                    boneAnim.updateColors = true;
                    // The lerp factor grows by 0.1 per second; at 60 fps that is about 0.00167 per
                    // frame, reaching 1 after roughly ten seconds. The object is deactivated once
                    // alpha is 0.01 or less.
                    fDisAppearTime += (Time.deltaTime * 0.1f);
                    boneAnim.mMeshColor = Color.Lerp(boneAnim.mMeshColor, outColor, fDisAppearTime);

                    if (boneAnim.mMeshColor.a <= 0.01f) {
                        boneAnim.updateColors = false;
                        gameObject.SetActive(false);
                    }
                }
            }
            else {
                fDisAppearTime += (Time.deltaTime * 0.1f);
                Debug.Log("fDisAppearTime ? : " + fDisAppearTime + "   ,  SpineBoneAnim.Skeleton.GetColor() : " + SpineBoneAnim.Skeleton.GetColor());
                SpineBoneAnim.Skeleton.SetColor(Color.Lerp(SpineBoneAnim.Skeleton.GetColor(), outColor, fDisAppearTime));

                if (SpineBoneAnim.Skeleton.a <= 0.01f) { gameObject.SetActive(false); }
            }

            return;
        }

        if (GameInterface.inst.gameState == GAMESTATE.lose) { return; }

        // Neither walking nor idling replaces an attack already in progress.
        if (tTracker.targets.Count == 0) 
        {
            if (_state != ANIMSTATE.attack) { state = ANIMSTATE.walk; Walk(); }
        }
        else { if (_state != ANIMSTATE.attack) { state = ANIMSTATE.idle; } }

        // Once the delay is zero or less and targets exist, the nearest target is chosen and the
        // attack state is set.
        if (fAttackdelayTime > 0) { fAttackdelayTime -= Time.deltaTime; }
        else
        {
            if (tTracker.targets.Count > 0)
            {
                tAttackTarget = CheckNearEnemy();
                state = SkeletonData.ANIMSTATE.attack;

                // With the renderer disabled, the parsed damage is sent straight to the chosen
                // target.
                if (GetComponent<Renderer>().enabled == false) { tAttackTarget.SendMessage("Hit", int.Parse(TextMeshExtension.Descryption(this.mData.dataAttackDamage)), SendMessageOptions.DontRequireReceiver); }
            }
        }
    }

    #region ##### Virtual Function #####
    public override System.Collections.IEnumerator KnockBack() { yield break; }
    public override System.Collections.IEnumerator TornadoOn(Transform tor) { yield break; }
    public override void TornadoOff() { }
    public override System.Collections.IEnumerator Updown() { yield break; }

    #endregion
}
