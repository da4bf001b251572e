/*
 * Runs the consent popup. Opening it logs a Tapjoy event and registers a back-button handler.
 * Closing, by button or back key, logs the close, unregisters the handler and quits the
 * application. Accepting ticks the check mark, stores GDPR = 1 in PlayerPrefs, and after half a
 * second sets bGdpr on GameDataManager and hides the popup. The two link buttons open the privacy
 * policy and terms of service pages.
 */
using System.Collections;
using UnityEngine;

public class GDPR_Manager : MonoBehaviour
{
    public UIEventListener CloseButton;
    public UIEventListener AcceptButton;
    public UIEventListener PrivacyButton;
    public UIEventListener ServiceButton;

    // Use this for initialization
    void Start()
    {
        CloseButton.onClick = GdprPopupClose;
        AcceptButton.onClick = Accept;
		PrivacyButton.onClick = GoPrivacy;
		ServiceButton.onClick = GoService;
    }

	void OnEnable () 
	{   
        TapjoyUnity.Tapjoy.TrackEvent("GDPR", "POPUP", "SHOW", null, 0L);           
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackGdprPopupClose);
	}
	
    void GdprPopupClose(GameObject go)
    {
        TapjoyUnity.Tapjoy.TrackEvent("GDPR", "POPUP", "CLOSE", null, 0L);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackGdprPopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        // The app quits instead of going on without consent; the SetActive call after it only
        // matters where Quit does not end the process at once, such as in the editor.
        Application.Quit();
        gameObject.SetActive(false);
    }

    void BackGdprPopupClose()
    {
        TapjoyUnity.Tapjoy.TrackEvent("GDPR", "POPUP", "CLOSE", null, 0L);
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackGdprPopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        Application.Quit();
        gameObject.SetActive(false);
    }

    void Accept(GameObject go)
    {
        TapjoyUnity.Tapjoy.TrackEvent("GDPR", "POPUP", "ACEPT", null, 0L);
        // The back handler is removed at once, so the back key cannot quit during the half-second
        // wait before closepopup hides the popup.
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackGdprPopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        AcceptButton.transform.Find("Check").gameObject.SetActive(true);
		PlayerPrefs.SetInt("GDPR",1);

        StartCoroutine("closepopup");
	}
	
	void GoPrivacy(GameObject go)
	{        
        Application.OpenURL("http://site.example/app/privacy-policy");
	}
	
	void GoService(GameObject go)
	{        
        Application.OpenURL("http://site.example/app/termsofservice");
	}

    IEnumerator closepopup()
    {
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<GameDataManager>.inst.bGdpr = true;
        gameObject.SetActive(false);
    }
}
