/*
 * Shows how many of one skill item the player has on an in-game button. In the "_game" and
 * "DRAGON" scenes, each OnGUI call also sets the gauge sprite, the count label's parent tween and
 * the "Direct" child from the stock and the cooldown flag. CoolDownStart and CoolDownTimeEnd set
 * that flag, and OnGUI keeps applying it. The shop button opens the skill shop.
 */
using UnityEngine;

public class Cross_DirectItemCheck : MonoBehaviour
{
    public UISprite ClipSprite;
    public Cross_ItemManager.ItemType itemType;
    public UILabel Label_ItemCount;
    /// <summary>
    /// OnGUI reads this on every call, so the cooldown look persists until CoolDownTimeEnd clears
    /// the flag.
    /// </summary>
    public bool isCoolDown;
    public UIEventListener Btn_Shop;
	void OnGUI ()
    {
        if (Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
        {
            // With stock, the sprite and tween follow isCoolDown, the label shows the count and
            // the Direct child is shown.
            if (Cross_ItemManager.CheckItem(itemType) > 0)
            {
                if (isCoolDown == true)
                {
                    if (ClipSprite != null)
                    {
                        ClipSprite.spriteName = "ingame_direct_skill_bg_guage";
                    }
                    
                    if (Label_ItemCount.GetComponent<TweenScale>() != null)
                    {
                        Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = true;
                    }
                   
                }
                else
                {
                    if (ClipSprite != null)
                    {
                        ClipSprite.spriteName = "ingame_skill_bg_guage";
                    }

                    if (Label_ItemCount.GetComponent<TweenScale>() != null)
                    {
                        Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = false;
                    }
                }

                Label_ItemCount.text = Cross_ItemManager.CheckItem(itemType).ToString();

                if (transform.Find("Direct") != null)
                {
                    transform.Find("Direct").gameObject.SetActive(true);
                }
            }
            else
            {
                // Out of stock, the button gets the normal sprite, no tween, an empty label and a
                // hidden Direct child, whatever isCoolDown holds.
                if (ClipSprite != null)
                {
                    ClipSprite.spriteName = "ingame_skill_bg_guage";
                }

                if (Label_ItemCount.GetComponent<TweenScale>() != null)
                {
                    Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = false;
                }

                Label_ItemCount.text = "";

                if (transform.Find("Direct") != null)
                {
                    transform.Find("Direct").gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Outside those two scenes only the count is written, so a stock of zero shows as "0".
            Label_ItemCount.text = Cross_ItemManager.CheckItem(itemType).ToString();
        }
	}

    void Start()
    {
        if (Btn_Shop != null)
        {
            Btn_Shop.onClick = BuyShop;
        }
    }

    public void CoolDownStart()
    {
        // Unlike OnGUI, this does not check ClipSprite for null, so it must be assigned before a
        // cooldown starts.
        ClipSprite.spriteName = "ingame_direct_skill_bg_guage";
        if (Label_ItemCount.GetComponent<TweenScale>() != null)
        {
            Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = true;
        }
        isCoolDown = true;
    }

    public void CoolDownTimeEnd()
    {
        ClipSprite.spriteName = "ingame_skill_bg_guage";
        if (Label_ItemCount.GetComponent<TweenScale>() != null)
        {
            Label_ItemCount.transform.parent.GetComponent<TweenScale>().enabled = false;
        }

        isCoolDown = false;
    }

    public void BuyShop(GameObject go)
    {
        MonoSingleton<GameDataManager>.inst.ALL_SHOP_PopupShow(Cross_AllShopManager.ShopType.Skill);
    }

}
