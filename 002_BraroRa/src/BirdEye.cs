/*
 * Blinks the Eye sprite while the object is enabled. After a random wait it shows the sprite,
 * plays frames 1 to 3 and back at 0.2 s each, then hides it and loops. OnDisable stops the loop.
 */
using UnityEngine;
using System.Collections;

public class BirdEye : MonoBehaviour 
{
    public UISprite Eye;
    void OnEnable()
    {
        StartCoroutine("EyeEvent");
    }

    void OnDisable()
    {
        StopCoroutine("EyeEvent");
    }

    IEnumerator EyeEvent()
    {
        while (true)
        {
            // The random wait between blinks is 0.1 to 2 seconds.
            yield return new WaitForSeconds(Random.Range(0.1f, 2f));
            Eye.enabled = true;
            yield return new WaitForSeconds(0.2f);
            for (int i = 1; i < 4; i++)
            {
                Eye.spriteName = "crow_standing_0" + i;
                yield return new WaitForSeconds(0.2f);
            }
            for (int i = 3; i > 0; i--)
            {
                Eye.spriteName = "crow_standing_0" + i;
                yield return new WaitForSeconds(0.2f);
            }
            Eye.enabled = false;
        }
    }
}
