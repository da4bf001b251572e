/*
 * Coroutine that credits gold for five money product IDs, consumes the purchase through Prime31,
 * then waits 0.1 seconds and hides the cash loading indicator. An unmatched ID is consumed without
 * any credit, and the signature is only logged.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Security.Cryptography;

public class ReceiptCheck : MonoBehaviour 
{
	public string CheckURL = string.Empty;
	
	public IEnumerator ReceiptChecking (Prime31.GooglePurchase purchase)
	{
		string signature = purchase.signature;
		Debug.Log(signature);
		
		switch (purchase.productId)
		{
		case "com.zenlalix.money10000_":
			MoneyData.SetValue("10000");
			break;
		case "com.zenlalix.money25000_":
			MoneyData.SetValue("25000");
			break;
		case "com.zenlalix.money75000_":
			MoneyData.SetValue("75000");
			break;
		case "com.zenlalix.money200000_":
			MoneyData.SetValue("200000");
			break;
		case "com.zenlalix.money750000_":
			MoneyData.SetValue("750000");
			break;
		}
		
		Prime31.GoogleIAB.consumeProduct(purchase.productId);
		
		Debug.Log("Complete Success");
		// WaitForSeconds uses scaled time, so with Time.timeScale at 0 the loading indicator is
		// never hidden.
		yield return new WaitForSeconds(0.1f);
		MonoSingleton<GameDataManager>.inst.OffCashLoading();
	}
	// Encode our string to Base64
	private string EncodeTo64(string toEncode)
	{
		// ASCII encoding turns each non-ASCII character into '?' before the Base64 step, so "ab"
		// gives "YWI=" but accented text does not round-trip.
		byte[] toEncodeAsBytes = System.Text.ASCIIEncoding.ASCII.GetBytes(toEncode);
		string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
		return returnValue;
	}
}
