/*
 * When its button is pressed, plays a click sound and opens the shared life popup held by
 * GameDataManager.
 */
using UnityEngine;

public class Cross_LifeIcon : MonoBehaviour
{
    public UIEventListener Btn_BuyLife;

    void Start()
    {
        Btn_BuyLife.onClick = BuyLifePopupOn;
    }

    void BuyLifePopupOn(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.CLICK);
        MonoSingleton<GameDataManager>.inst.LifePopup.SetActive(true);
    }

}
