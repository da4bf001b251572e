/*
 * Deactivates its GameObject once more than 1.2 seconds have passed since it was last enabled.
 */
using UnityEngine;

public class DelayHide : MonoBehaviour
{
    float startTime;

    void OnEnable()
    {
        startTime = 0;
    }

    void Update()
    {
        startTime += Time.deltaTime;
        if (startTime > 1.2f)
        {
            gameObject.SetActive(false);
        }
    }
}
