/*
 * Forces the player to update: the update button opens a fixed external URL, while the close
 * button or the back button quits the application.
 */
using UnityEngine;

public class Update_Popup : MonoBehaviour {

    public UIEventListener CloseButton;
    public UIEventListener UpdateButton;
	
    // Use this for initialization
    void Start () {
        CloseButton.onClick = UpdatePopupClose;
        UpdateButton.onClick = Go_Update;
    }

    void OnEnable()
    {
        //뒤로가기 델리게이트 추가
        GameDataManager.inst.BackButtonEventAdd(BackUpdatePopupClose);
    }

    /// <summary>
    /// Both close paths remove the back handler added in OnEnable before quitting.
    /// </summary>
    void UpdatePopupClose(GameObject go)
    {
        //뒤로가기 델리게이트 삭제
        GameDataManager.inst.BackButtonEventRemove(BackUpdatePopupClose);
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        Application.Quit();
        gameObject.SetActive(false);
    } 

    void BackUpdatePopupClose()
    {
        //뒤로가기 델리게이트 삭제
        GameDataManager.inst.BackButtonEventRemove(BackUpdatePopupClose);
        GameDataManager.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);

        Application.Quit();
        gameObject.SetActive(false);
    }

    void Go_Update(GameObject go)
    {
        // The popup stays open after the URL is opened.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.zenlalix.crossroad");
    }
}
