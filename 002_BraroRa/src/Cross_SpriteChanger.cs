/*
 * On each enable, picks the Korean or English sprite name from the localized "Language" string and
 * resizes the sprite to pixel-perfect.
 */
using UnityEngine;

public class Cross_SpriteChanger : MonoBehaviour {

	public string Ko_SpriteName; // for Korean language
	public string En_SpriteName; // for English language

	UISprite uiSprite;

	void OnEnable(){

		uiSprite = this.GetComponent<UISprite>();
		//  Language Setting
		if( Localization.Get("Language") == "Korean" ){
			uiSprite.spriteName = this.Ko_SpriteName;
		}else{
			uiSprite.spriteName = this.En_SpriteName;
		}
		uiSprite.MakePixelPerfect();

	}

}
