/*
 * Reveals tutorial objects one at a time in array order. Calls past the last entry do nothing, and
 * TutorialEnd destroys the whole object.
 */
using UnityEngine;

public class TutorialManager : MonoSingleton<TutorialManager>
{
    public GameObject[] go_Tuto;
    private int iCount;

    public TutorialManager()
    {
    }

    public void OnTutorial()
    {
        this.NextTutorial();
    }

    public void NextTutorial()
    {
        if (this.iCount < this.go_Tuto.Length)
        {
            this.go_Tuto[this.iCount].SetActive(true);
            this.iCount++;
        }
    }

    public void TutorialEnd()
    {
        Destroy(base.gameObject);
    }
}
