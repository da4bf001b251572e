// The game's BloodEffect, missing from the source and written from its callers (Player, PlayerGateManager):
// the red low-health flash over the battle screen. The art is not here, so it keeps its state only: its
// object is shown by the caller and hides itself when the flash ends.
using System.Collections;
using UnityEngine;

public class BloodEffect : MonoBehaviour
{
    /// <summary>
    /// Set when the castle falls: the effect then stays on screen and the lose popup opens.
    /// </summary>
    public bool isCastleDestroy;

    /// <summary>
    /// Strength of the flash, 0..1: the lower the health, the stronger.
    /// </summary>
    public float fStrength;

    const float fFlashTime = 1f;

    /// <summary>
    /// A hit flashes for a second; a heal takes the flash away at once.
    /// </summary>
    public void OnEffect(float hpRatio, bool isHeal)
    {
        StopCoroutine("Flash");
        fStrength = 1f - hpRatio;
        if (isCastleDestroy)
        {
            MonoSingleton<GameInterface>.inst.managerPlayer.go_bloodPopup.SetActive(true);
            return;
        }
        if (isHeal)
        {
            fStrength = 0f;
            gameObject.SetActive(false);
            return;
        }
        StartCoroutine("Flash");
    }

    IEnumerator Flash()
    {
        yield return new WaitForSeconds(fFlashTime);
        fStrength = 0f;
        gameObject.SetActive(false);
    }
}
