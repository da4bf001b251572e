/*
 * Popup for an account that may not keep playing: the close button, the accept button and the back
 * key each play a click sound and quit the application, while the service button opens an external
 * page. The back-key handler is registered on every enable, and whichever close path runs removes
 * it.
 */
using UnityEngine;

public class Ban_Manager : MonoBehaviour
{
	public UIEventListener CloseButton;
	public UIEventListener AcceptButton;
	public UIEventListener ServiceButton;
	public UILabel          Account_Label;

	void Start ()
	{
		this.CloseButton.onClick = PopupClose;
		this.AcceptButton.onClick = this.Accept;
		this.ServiceButton.onClick = this.GoService;

		// With no account ID, the label is hidden instead of showing the localized prefix followed
		// by an empty value.
		if (MonoSingleton<GameDataManager>.inst.AccountID == string.Empty)
		{
			Account_Label.gameObject.SetActive(false);
		}
		else
		{
			this.Account_Label.text = Localization.Get("GAME_ID",true) + " : " +
				MonoSingleton<GameDataManager>.inst.AccountID;
		}
	}

	void OnEnable ()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd(BackGdprPopupClose);
	}

	private void PopupClose(GameObject go)
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (BackGdprPopupClose);
	
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);

		// Quit is ignored in the Unity editor, so the deactivation below still dismisses the popup
		// there.
		Application.Quit();
		this.gameObject.SetActive(false);
	}

	private void BackGdprPopupClose()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (BackGdprPopupClose);
	
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		
		Application.Quit();
		this.gameObject.SetActive(false);
	}

	private void Accept(GameObject go)
	{
		PopupClose (null);
	}

	private void GoService(GameObject go)
	{
		Application.OpenURL("https://www.studio.example/home-1");
	}
}
