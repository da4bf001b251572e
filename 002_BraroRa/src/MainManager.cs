/*
 * Plays the main menu's intro only on the first visit. The first visit starts the music and fades
 * in the title through TitleOn. Later visits show the background at once and move the menu
 * quickly.
 */
using UnityEngine;
using System.Collections;

public class MainManager : MonoBehaviour {
    public tk2dSprite sprBack;
    public tk2dSprite sprTitle;
    public MenuController menuController;
    public GameObject go_Bonus;
    
    private void OnEnable()
    {
        // The flag is set on the first visit, so true here means the intro has already played.
        if(MonoSingleton<GameDataManager>.inst.isFirstLoad == true)
        {
            sprBack.color = Color.white;
            menuController.MenuFastMove();
        }
        else
        {
            MonoSingleton<GameDataManager>.inst.isFirstLoad = true;
            MonoSingleton<BgmManager>.inst.OnBGM();
            StartCoroutine("TitleOn");
        }
    }
   
    private IEnumerator TitleOn()
    {
        yield return new WaitForSeconds(0.5f);
        float timer = 0f;
        while (timer < 1f)
        {
            yield return null;
            // At half speed the title fades in over about 2 seconds, and the menu moves 2 seconds
            // after that.
            timer += Time.deltaTime * 0.5f;
            sprTitle.color = Color.Lerp(Color.clear, Color.white, timer);
        }
        sprTitle.color = Color.white;

        yield return new WaitForSeconds(1.5f);
        timer = 0f;
        yield return new WaitForSeconds(0.5f);
        menuController.MenuMove();
    }
}
