/*
 * Lets the player enter or change a PVP nickname and pick a nation flag, then sends both to the
 * server. OnEnable registers the back-button handler, wires the flag buttons, and loads the saved
 * flag and current nickname into the UI. Flag taps update strFlag. The submit button or onSubmit
 * runs nick_input, which checks the name, skips the request when nothing changed, and otherwise
 * sends it and starts a five-second timeout. Both close paths return to the loaded scene's PVP
 * view when the player already has a nickname.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Nick_Popup : MonoBehaviour {

    public UIEventListener CloseButton;
    public UIEventListener InitButton;

    public UIInput Nickname;
    public UILabel NickGuide;
    public UILabel SubmitBtn;
    //Nation Data           
    public UILabel NationName;
    public UISprite Nation;
    [HideInInspector]
    private string strFlag = "Republic of Korea";
    /// <summary>
    /// OnEnable wires indexes 0 to 199 of this array, so it must hold at least 200 entries.
    /// </summary>
    public UIEventListener[] All_Flag;
    public GameObject PVP_Title;
    public GameObject Dragon_Title;
    private string _Nick;

    public void GetNickname()
    {
        // Reads the text shown by the input's label, so the nickname is whatever that label
        // currently displays.
        _Nick = Nickname.GetComponent<UIInput>().label.text;
    }
    
    // Use this for initialization
    void Start()
    {

        CloseButton.onClick = InitPopupClose;
        InitButton.onClick = nick_input;
    }

    void OnEnable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackNickPopupClose);
        // The handler is assigned rather than added, so enabling the popup repeatedly does not
        // stack handlers on a flag button.
        for (int i = 0; i < 200; i++)
        {
            All_Flag[i].onClick = onSelectFlag;
        }
        NationName.text = PlayerPrefs.GetString("flag", "Republic of Korea");
        Nation.spriteName = PlayerPrefs.GetString("flag", "Republic of Korea");

        // An empty UserNick means no nickname is registered yet. In that case first-time input
        // texts are shown, and DragonNickInput picks the title and guide. Otherwise the update
        // texts are shown with the current name filled in.
        if (MonoSingleton<GameDataManager>.inst.UserNick == string.Empty)
        {
            Nickname.Set(MonoSingleton<GameDataManager>.inst.UserNick, true);
            if (!MonoSingleton<GameDataManager>.inst.DragonNickInput)
            {
                PVP_Title.SetActive(true);
                Dragon_Title.SetActive(false);
                NickGuide.text = Localization.Get("PVP_MESSAGE");
            }
            else
            {
                PVP_Title.SetActive(false);
                Dragon_Title.SetActive(true);
                NickGuide.text = Localization.Get("DRAGON_NICK_MESSAGE");
            }
            SubmitBtn.text = Localization.Get("NICK_INPUT");
        }
        else
        {
            Nickname.Set(MonoSingleton<GameDataManager>.inst.UserNick, false);
            NickGuide.text = Localization.Get("PVP_MESSAGE2");
            SubmitBtn.text = Localization.Get("NICK_UPDATE");
        }
        // Discards any flag tapped during an earlier opening that was never submitted.
        strFlag = PlayerPrefs.GetString("flag", "Republic of Korea");
    }

    void OnDisable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackNickPopupClose);
        // Stopping by name works because the coroutine is started by name. Hiding the popup within
        // five seconds of a submit therefore cancels the network-error timeout.
        StopCoroutine("Network_Wait");
    }

    /// <summary>
    /// Close-button handler; BackNickPopupClose repeats the same steps for the device back button
    /// registered in OnEnable. DragonNickInput is cleared so the next opening shows the PVP title
    /// unless it is set again.
    /// </summary>
    void InitPopupClose(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.DragonNickInput = false;
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        // A player without a nickname only gets the popup hidden. One with a nickname is also sent
        // to the PVP view of the loaded scene: WORLD, SHOP, or any other scene through
        // PVP_GameInterface.
        if (MonoSingleton<GameDataManager>.inst.UserNick != string.Empty)
        {
            if (Application.loadedLevelName == "WORLD")
            {
                MonoSingleton<Cross_WorldMapManager>.inst.Pvp_Show();
            }
            else if (Application.loadedLevelName == "SHOP")
            {
                MonoSingleton<SHOP_MainPopupManager>.inst.goPVP.SetActive(true);
            }
            else
            {
                MonoSingleton<PVP_GameInterface>.inst.goPVP.SetActive(true);
            }
        }
        gameObject.SetActive(false);
    }

    void BackNickPopupClose()
    {
        MonoSingleton<GameDataManager>.inst.DragonNickInput = false;
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        if (MonoSingleton<GameDataManager>.inst.UserNick != string.Empty)
        {
            if (Application.loadedLevelName == "WORLD")
            {
                MonoSingleton<Cross_WorldMapManager>.inst.Pvp_Show();
            }
            else if (Application.loadedLevelName == "SHOP")
            {
                MonoSingleton<SHOP_MainPopupManager>.inst.goPVP.SetActive(true);
            }
            else
            {
                MonoSingleton<PVP_GameInterface>.inst.goPVP.SetActive(true);
            }
        }
        gameObject.SetActive(false);
    }

    void nick_input(GameObject go)
    {
        GetNickname();

        int nConfirm = 0;

        nConfirm = _Nick.IndexOf(" ");
        // Silently rejects a lone slash or a run of 1 to 13 spaces. Any other name holding a space
        // fails the next check; for "ab cd", IndexOf gives 2, so it is logged and dropped.
        if (_Nick == "/" || _Nick == " " || _Nick == "  " || _Nick == "   " || _Nick == "    " || _Nick == "     " || _Nick == "      " || _Nick == "       " || _Nick == "        " || _Nick == "         " || _Nick == "          " || _Nick == "           " || _Nick == "            " || _Nick == "             ")
        {
            return;
        }
        else if (nConfirm != -1)
        {
            Debug.Log("empty character");
            return;
        }
        else if (_Nick.Length > 12 || _Nick.Length < 1)
        {
            Debug.Log("coupon length error");
            return;
        }

        // When both the flag and the name equal what is already saved, no request is sent; the
        // popup shows the confirmation message and swaps back to the PVP view.
        if (strFlag == PlayerPrefs.GetString("flag", "Republic of Korea") && _Nick == MonoSingleton<GameDataManager>.inst.UserNick)
        {
            MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_UPDATE_OK"));
            
            if (Application.loadedLevelName == "WORLD")
            {
                MonoSingleton<Cross_WorldMapManager>.inst.Nick_Close();
                MonoSingleton<Cross_WorldMapManager>.inst.Pvp_Show();
            }
            else if (Application.loadedLevelName == "SHOP")
            {
                MonoSingleton<SHOP_MainPopupManager>.inst.goNick.SetActive(false);
                MonoSingleton<SHOP_MainPopupManager>.inst.goPVP.SetActive(true);
            }
            else
            {
                MonoSingleton<PVP_GameInterface>.inst.goNick.SetActive(false);
                MonoSingleton<PVP_GameInterface>.inst.goPVP.SetActive(true);
            }

            return;
        }
        // The pending name and flag are stored on GameDataManager before the request is started.
        MonoSingleton<GameDataManager>.inst.newUserNick = _Nick;
        MonoSingleton<GameDataManager>.inst.newUserFlag = strFlag;
        // A Pvp_Player preference of 0 sends a nick_input packet; any other value sends
        // nick_update. Both carry the same snick and sflag fields.
        if (PlayerPrefs.GetInt("Pvp_Player", 0) == 0)
        {

            Hashtable hash = NetworkManager.CreatePacket(NetworkStringKeys.Game.nick_input);
            hash.Add("snick", _Nick.ToString());
            hash.Add("sflag", strFlag);
            NetworkManager.NetworkProcess p = new NetworkManager.NetworkProcess("galsafen", hash, null, null);
            MonoSingleton<NetworkManager>.inst.StartProcess(p);
        }
        else
        {
            Hashtable hash = NetworkManager.CreatePacket(NetworkStringKeys.Game.nick_update);
            hash.Add("snick", _Nick.ToString());
            hash.Add("sflag", strFlag);
            NetworkManager.NetworkProcess p = new NetworkManager.NetworkProcess("galsafen", hash, null, null);
            MonoSingleton<NetworkManager>.inst.StartProcess(p);
        }
        StartCoroutine("Network_Wait");
    }

    /// <summary>
    /// Timeout that shows the shared NetworkError object five seconds after a submit, unless
    /// OnDisable stops it first.
    /// </summary>
    IEnumerator Network_Wait()
    {
        yield return new WaitForSeconds(5.0f);
        MonoSingleton<GameDataManager>.inst.NetworkError.SetActive(true);
    }

    public void onSubmit()
    {
        nick_input(null);
    }

    void onSelectFlag(GameObject go)
    {
        // The label shows the tapped button's GameObject name, while the sprite and the submitted
        // flag use its UISprite's sprite name, so the two can differ.
        NationName.text = go.name.ToString();
        Nation.spriteName = go.GetComponent<UISprite>().spriteName;
        strFlag = go.GetComponent<UISprite>().spriteName.ToString();      
    }
}
