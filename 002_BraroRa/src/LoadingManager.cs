/*
 * Shows a loading screen that survives scene loads. Init starts the intro after isBattleLoading is
 * set, and LoadingOff ends it. LoadingOff may be called early, because it waits on isLoading.
 * LoadingEvent holds isLoading true while the intro plays: about 1.25 s for battle, with the side
 * panels sliding in and a sound if volume is on, or 0.1 s for the plain screen. LoadingCheck waits
 * for that flag to clear. For battle it then slides the panels back out, waiting 0.6 s in the
 * _game or DRAGON scene and 0.3 s elsewhere, and finally hides the object; OnDisable turns both
 * screen variants off.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoadingManager : MonoSingleton<LoadingManager>
{
    public UIProgressBar pb_loading;
    public UILabel Label_loadingPercent;
    public GameObject go_LEFT;
    public GameObject go_RIGHT;
    public GameObject go_Camera;

    public UISprite BGSprite;

    public bool isBattleLoading;

    public GameObject LoadingA;
    public GameObject LoadingB;
    public UILabel Label_loadingPercentB;


    public bool isLoading;

    void OnEnable()
    {
		// The time scale is reset to 1 because the WaitForSeconds waits below run on scaled time
		// and would never finish at zero.
		Time.timeScale = 1;
        DontDestroyOnLoad(this.gameObject);
    }

    public void Init()
    {
        if (isBattleLoading)
        {
            BGSprite.enabled = true;
        }
        else
        {
            BGSprite.enabled = false;
        }

        
        StartCoroutine("LoadingEvent");
        Label_loadingPercent.text = "0%";
        Label_loadingPercentB.text = "0%";
    }



    IEnumerator LoadingEvent()
    {
        isLoading = true;
        MonoSingleton<BgmManager>.inst.OffBGM(true);

        if (isBattleLoading)
        {
            LoadingA.SetActive(true);
            go_LEFT.GetComponent<TweenPosition>().PlayForward();
            go_RIGHT.GetComponent<TweenPosition>().PlayForward();
            yield return new WaitForSeconds(0.25f);
            if (VolumeManager.volume_SOUND != 0)
            {
                GetComponent<AudioSource>().Play();
            }
            yield return new WaitForSeconds(1f);
        }
        else
        {
            LoadingB.SetActive(true);
            yield return new WaitForSeconds(0.1f);
        }
        isLoading = false;
    }

    void OnDisable()
    {
        LoadingA.SetActive(false);
        LoadingB.SetActive(false);
    }

    public void LoadingOff()
    {
        GC.Collect();        
        Resources.UnloadUnusedAssets();
        StartCoroutine("LoadingCheck");
    }

    IEnumerator LoadingCheck()
    {
        while (isLoading)
        {
            yield return new WaitForEndOfFrame();
        }
        if (isBattleLoading)
        {
            Label_loadingPercent.text = string.Empty;
            BGSprite.enabled = false;
            go_LEFT.GetComponent<TweenPosition>().PlayReverse();
            go_RIGHT.GetComponent<TweenPosition>().PlayReverse();
            if (Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
            {
                yield return new WaitForSeconds(0.3f);
            }

            yield return new WaitForSeconds(0.3f);
        }

        gameObject.SetActive(false);
    }
}
