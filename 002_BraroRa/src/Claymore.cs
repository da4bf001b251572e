/*
 * A mine that is placed relative to the player's position when enabled and detonates once when a
 * CapsuleCollider stays inside its trigger. On detonation it sends a Hit message with the parsed
 * damage to every target the TargetTracker holds at that moment, hides itself, and destroys its
 * GameObject seven seconds later. OnEnable resets the collider, renderer, tracker and isSkillOn
 * flag, and puts the player into the skill animation state. OnTriggerStay latches isSkillOn so
 * later contacts are ignored. SkillOff, scheduled by Invoke, unregisters the audio source from
 * VolumeManager before destruction.
 */
using System;
using TargetPro;
using UnityEngine;

public class Claymore : MonoBehaviour
{
    public Player player;

    public GameObject go_ExplorerEffect;

    /// <summary>
    /// Kept in encoded form and decoded with Descryption only at detonation, where int.Parse throws
    /// if the result is not an integer.
    /// </summary>
    public string _damage;

    public TargetTracker tTracker;

    public AudioClip clip_Explosion;

    private AudioSource source_Effect;

    private Transform tMyTrans;

    private Vector3 vOnPosition;

    private bool isSkillOn;

    private void OnEnable()
    {
        if (this.source_Effect == null)
        {
            this.source_Effect = base.gameObject.AddComponent<AudioSource>();
        }
        this.source_Effect.playOnAwake = false;
        VolumeManager.AddVolumeController(this.source_Effect, SOUNDTYPE.SOUND);
        base.gameObject.SetActive(true);
        if (this.tMyTrans == null)
        {
            this.tMyTrans = base.gameObject.transform;
        }
        this.tMyTrans.GetComponent<Collider>().enabled = true;
        base.gameObject.GetComponent<Renderer>().enabled = true;
        this.tTracker.enabled = true;
        this.vOnPosition = this.player.tMyTrans.position;
        this.tMyTrans.position = this.vOnPosition.sY(-9.5f);
        this.player.state = CharacterData.ANIMSTATE.skill;
        this.isSkillOn = false;
    }

    private void SkillOff()
    {
        VolumeManager.RemoveVolumeController(this.source_Effect, SOUNDTYPE.SOUND);
        this.isSkillOn = false;
        this.go_ExplorerEffect.SetActive(false);
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private void OnTriggerStay(Collider other)
    {
        // The comparison is on the exact collider type, so box, sphere or mesh colliders
        // overlapping the trigger never set it off.
        if (other.GetType() == typeof(CapsuleCollider))
        {
            if (this.isSkillOn)
            {
                return;
            }
            this.isSkillOn = true;
            // Disabling the collider ends further trigger callbacks for this mine; the isSkillOn
            // check above covers any that still arrive before that takes effect.
            this.tMyTrans.GetComponent<Collider>().enabled = false;
            this.go_ExplorerEffect.SetActive(true);
            SoundPlayManager.playClip(this.source_Effect, this.clip_Explosion);
            int damage = int.Parse(this._damage.Descryption());
            for (int i = 0; i < this.tTracker.targets.Count; i++)
            {
                // Damage goes to the tracker's current list rather than to the collider that
                // triggered, so every tracked target is hit, and an empty list hits nothing.
                this.tTracker.targets[i].transform.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
            }
            base.gameObject.GetComponent<Renderer>().enabled = false;
            // The renderer is hidden at once, but the object stays alive for seven seconds so the
            // explosion effect and clip can run before SkillOff destroys it.
            base.Invoke("SkillOff", 7f);
        }
    }
}
