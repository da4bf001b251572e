/*
 * Runs the account reset popup. On opening it registers a back-button handler. When the device has
 * a network, it shifts the popup 330 units right and its BLACK child 330 units left, so the
 * backdrop keeps its place, and it shows the banner ad; offline, both sit at the origin. Closing
 * hides the banner and unregisters the handler. Confirming sends a quitgame request, and when the
 * server answers, every PlayerPrefs key is deleted and the app quits.
 */
using UnityEngine;
using System.Collections;

public class Init_Popup : MonoBehaviour {

    public UIEventListener CloseButton;
    public UIEventListener InitButton;
    // Use this for initialization
    void Start()
    {
        CloseButton.onClick = InitPopupClose;
        InitButton.onClick = Init_Account;
    }

    void OnEnable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackInitPopupClose);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            transform.localPosition = new Vector3(330, 0, 0);
            transform.Find("BLACK").gameObject.transform.localPosition = new Vector3(-330, 0, 0);
            MonoSingleton<AdmobManager>.inst.Banner_Show();
        }
        else
        {
            transform.localPosition = new Vector3(0, 0, 0);
            transform.Find("BLACK").gameObject.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    void InitPopupClose(GameObject go)
    {
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackInitPopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }

    void BackInitPopupClose()
    {
        MonoSingleton<AdmobManager>.inst.Banner_Hide();
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackInitPopupClose);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        gameObject.SetActive(false);
    }
	
	void Init_Account(GameObject go)
	{	
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
		Hashtable payload = NetworkManager.CreatePacket(NetworkStringKeys.Common.quitgame);//quitgame
		NetworkManager.NetworkProcess process = new NetworkManager.NetworkProcess("galsafen", payload, OnCompleteInit);
		MonoSingleton<NetworkManager>.inst.StartProcess(process);
	}

    void OnCompleteInit(NetworkManager.NetworkProcess process)
    {
        // Local data is wiped only after the server reply, not when the button is pressed.
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }
}
