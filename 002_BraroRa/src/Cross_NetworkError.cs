/*
 * Network error popup that adds a back-button handler on enable. The OK button and the back button
 * both close it through BackPopupOff, which removes that handler.
 */
using UnityEngine;

public class Cross_NetworkError : MonoBehaviour
{
    public UIEventListener Btn_OK;

    void Awake()
    {
        Btn_OK.onClick = PopupOff;
    }

    void OnEnable()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackPopupOff);
    }

    public void PopupOff(GameObject go)
    {
        BackPopupOff();
    }

    public void BackPopupOff()
    {
        MonoSingleton<GameDataManager>.inst.BackButtonEventRemove(BackPopupOff);
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        
        gameObject.SetActive(false);
    }

}
