/*
 * Keeps a coin label in step with MoneyData: it subscribes on enable and unsubscribes on disable.
 * It also gives the screen position of this object for placing money popups.
 */
using UnityEngine;

public class Cross_MoneyShow : MonoSingleton<Cross_MoneyShow>
{
    public Camera NGUI_CAMERA;

    public UILabel txt_Coin;

    void OnEnable()
    {
        MoneyData.OnValueChangeDelegate += SetCoinText;

        // Zero gets its own case because the ###,# format prints an empty string for 0. For
        // example, 12345 formats as 12,345.
        if (int.Parse(MoneyData.GetValue()) == 0)
        {
            //## 코인 텍스트 변경 ##
            txt_Coin.text = "0";
        }
        else
        {
            //## 코인 텍스트 변경 ##
            txt_Coin.text = int.Parse(MoneyData.GetValue()).ToString("###,#");
        }
        
    }
    void OnDisable()
    {
        MoneyData.OnValueChangeDelegate -= SetCoinText;
    }
    void SetCoinText(string val)
    {
        //## 코인 텍스트 변경 ##
        txt_Coin.text = int.Parse(val).ToString("###,#");

        if (int.Parse(val) == 0)
        {
            //## 코인 텍스트 변경 ##
            txt_Coin.text = "0";
        }
        else
        {
            //## 코인 텍스트 변경 ##
            txt_Coin.text = int.Parse(MoneyData.GetValue()).ToString("###,#");
        }
    }
	public Vector3 MoneyPopupPos()
	{
		return NGUI_CAMERA.WorldToScreenPoint(transform.position);
	}
}
