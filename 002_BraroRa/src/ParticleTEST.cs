/*
 * Two private handlers, called by name, that show the particle object and restart each listed
 * particle system, or hide the object again.
 */
using UnityEngine;

public class ParticleTEST : MonoBehaviour
{
    public GameObject ParticleObject;

    public ParticleSystem[] pParticles;

    private void ParticlePlay()
    {
        this.ParticleObject.SetActive(true);
        for (int i = 0; i < this.pParticles.Length; i++)
        {
            // Stopping the system and its children first makes Play restart it from the beginning
            // instead of resuming.
            this.pParticles[i].Stop(true);
            this.pParticles[i].Play();
        }
    }

    private void ParticleOff()
    {
        this.ParticleObject.SetActive(false);
    }
}
