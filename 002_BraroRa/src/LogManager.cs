/*
 * Posts a purchase record to PostUrl as a form. The form carries the product id, order id,
 * signature, market, and a lowercase MD5 hex of productId + orderId + Key. It logs success only
 * when the response text is exactly "done".
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class LogManager : MonoBehaviour
{
	public string PostUrl = string.Empty;

	public string Key = string.Empty;

	public IEnumerator InAppLog(string productId, string orderId, string signature, string market)
	{
		string _productId = productId;
		string _orderId = orderId;
		string _signature = signature;
		string _market = market;
		string hash = Md5Sum(_productId + _orderId + Key).ToLower();
		WWWForm form = new WWWForm();
		form.AddField("productId", _productId);
		form.AddField("orderId", _orderId);
		form.AddField("signature", _signature);
		form.AddField("market", _market);
		form.AddField("hash", hash);
		WWW www = new WWW(PostUrl, form);
		yield return www;
		while (!www.isDone)
		{
			yield return null;
		}
		if (www.text == "done")
		{
			Debug.Log("Log Complete");
		}
		else
		{
			Debug.Log("Log Fail");
		}
		yield return null;
	}

	/// <summary>
	/// Hashes the ASCII bytes of the input and returns 32 uppercase hex digits. Characters outside
	/// ASCII become '?' before hashing.
	/// </summary>
	public string Md5Sum(string input)
	{
		MD5 md5 = MD5.Create();
		byte[] inputBytes = Encoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}
}
