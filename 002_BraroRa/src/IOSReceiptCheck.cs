/*
 * Verifies a stored purchase with a server and grants its reward. ReceiptCheck reads the pending
 * product id and receipt from PlayerPrefs and posts them encrypted to url. If the reply equals the
 * encrypted "0", it adds money or lives according to the product id. The pending purchase is
 * cleared whether the server accepts or rejects it, but kept on a network error. GameDataManager's
 * cash loading display is turned off on every path.
 */
using UnityEngine;
using System.Collections;

public class IOSReceiptCheck : MonoBehaviour {
    public string url;

    public IEnumerator ReceiptCheck()
    {
        string productId = PlayerPrefs.GetString("productId", string.Empty);
        string orderId = PlayerPrefs.GetString("orderId", string.Empty);
        string receipt = PlayerPrefs.GetString("receipt", string.Empty);

        WWWForm form = new WWWForm();
        form.AddField("iap_item", TextMeshExtension.Encryption(productId));
        form.AddField("receipt", TextMeshExtension.Encryption(receipt));

        WWW www = new WWW(url, form);
        // WWW 요청이 끝날 때까지 기다린다.
        yield return www;

        // Returns before the pending purchase is cleared, so the stored receipt stays for a later
        // check.
        if (www.error != null) {
            // 오류
            Debug.Log("www Error : " + www.error);
            MonoSingleton<GameDataManager>.inst.OffCashLoading();
            yield break;
        }

        // 검증 성공
        if (www.text == TextMeshExtension.Encryption("0"))
        {
            // An id that matches no case grants nothing, but the pending purchase below is still
            // cleared.
            switch (productId)
            {
                case "com.zenlalix.money10000":
                    MoneyData.SetValue("10000");
                    break;
                case "com.zenlalix.money25000":
                    MoneyData.SetValue("25000");
                    break;
                case "com.zenlalix.money75000":
                    MoneyData.SetValue("75000");
                    break;
                case "com.zenlalix.money200000":
                    MoneyData.SetValue("200000");
                    break;
                case "com.zenlalix.money750000":
                    MoneyData.SetValue("750000");
                    break;
                 case "com.zenlalix.blood5":
                    LifeData.SetValue("5");
                    break;
                case "com.zenlalix.blood15":
                    LifeData.SetValue("15");
                    break;
                case "com.zenlalix.blood50":
                    LifeData.SetValue("50");
                    break;
            }
            PlayerPrefs.SetString("productId", string.Empty);
            PlayerPrefs.SetString("orderId", string.Empty);
            PlayerPrefs.SetString("receipt", string.Empty);
            Debug.Log("Complete Success");
        }
        else
        {
            PlayerPrefs.SetString("productId", string.Empty);
            PlayerPrefs.SetString("orderId", string.Empty);
            PlayerPrefs.SetString("receipt", string.Empty);

            // Decrypts the reply only for the log.
            Debug.Log("url return value : " + TextMeshExtension.Descryption(www.text));
            Debug.Log("purchase Failed");
        }
        MonoSingleton<GameDataManager>.inst.OffCashLoading();
    }
}
