/*
 * Handles Google Play billing for the game store through the Prime31 plugin. When the component is
 * enabled, it initialises billing, queries the listed product IDs and attaches handlers to the
 * plugin's events; OnDisable detaches them. Inventory results fill InappList with store prices and
 * consume any purchases still owned. A successful purchase grants the matching reward, reports it
 * to Tapjoy and is then consumed. A successful consume posts the receipt, signature and stored
 * price to the game server, with the price looked up through GetPriceValue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Prime31;
using TapjoyUnity;

namespace Prime31
{
	public class GoogleIABEventListener : MonoSingleton<GoogleIABEventListener>
	{
		/// <summary>
		/// Pairs of store product ID and price, filled by queryInventorySucceededEvent and read by
		/// GetPriceValue when a receipt is sent. It is public and of a Serializable type, so Unity
		/// shows it in the Inspector. It stays empty until an inventory query succeeds.
		/// </summary>
		public List<InappValue> InappList = new List<InappValue>();
		
		/// <summary>
		/// Passed to GoogleIAB.init in OnEnable before any other billing call is made.
		/// </summary>
		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		/// <summary>
		/// Product IDs sent to queryInventory, and the whole list is consumed when that query
		/// fails. An ID listed here with no case in purchaseSucceededEvent, such as heart8, is
		/// still queried and consumed but grants nothing.
		/// </summary>
		string[] products = new string[]
		{
			// CROSS Store
			"com.zenlalix.crossroad.gold1",
			"com.zenlalix.crossroad.gold2",
			"com.zenlalix.crossroad.gold3",
			"com.zenlalix.crossroad.gold4",
			"com.zenlalix.crossroad.gold5",
			
			"com.zenlalix.crossroad.gold7",
			"com.zenlalix.crossroad.gold8",
			"com.zenlalix.crossroad.gold9",
			
			"com.zenlalix.crossroad.heart1",
			"com.zenlalix.crossroad.heart2",
			"com.zenlalix.crossroad.heart3",
			"com.zenlalix.crossroad.heart4",
			
			"com.zenlalix.crossroad.heart5",
			"com.zenlalix.crossroad.heart6",
			"com.zenlalix.crossroad.heart7",
			"com.zenlalix.crossroad.heart8",
			
			"com.zenlalix.crossroad.reset1",
			"com.zenlalix.crossroad.reset2",
			"com.zenlalix.crossroad.reset3",
			"com.zenlalix.crossroad.reset4",
			
			"com.zenlalix.crossroad.package1",
			"com.zenlalix.crossroad.package2",
			"com.zenlalix.crossroad.package3",
			"com.zenlalix.crossroad.package4",

			"com.zenlalix.crossroad.skill1",
			"com.zenlalix.crossroad.skill2",
			"com.zenlalix.crossroad.skill3",
			"com.zenlalix.crossroad.skill4",
			"com.zenlalix.crossroad.skill5",
			"com.zenlalix.crossroad.skill6",
			"com.zenlalix.crossroad.skill7",
			"com.zenlalix.crossroad.skill8",
			"com.zenlalix.crossroad.skill9",
			"com.zenlalix.crossroad.skill10",
			"com.zenlalix.crossroad.skill11",
			"com.zenlalix.crossroad.skill12",
			"com.zenlalix.crossroad.skill13",
		};
		
		/// <summary>
		/// One product's store ID and its price string as the store returned it, kept as text so it
		/// can be sent unchanged with the receipt.
		/// </summary>
		[Serializable]
		public class InappValue
		{
			public string skus;
			public string price;
		}
		
		/// <summary>
		/// Searches InappList linearly, comparing against the product ID despite the parameter
		/// name, and returns the first match. When the list is empty, or the store never returned
		/// the ID, it returns "0". For example, after an inventory lists gold1 with price "1.99",
		/// calling this with the gold1 ID gives "1.99".
		/// </summary>
		public string GetPriceValue( string _orderID )
		{
			for (int i = 0 ; i < InappList.Count; i++)
			{
				if (InappList[i].skus == _orderID)
				{			
					return InappList[i].price;
				}
			}
			
			return "0";
		}
		/// <summary>
		/// Runs on every enable, so each enable re-initialises billing and re-issues the query.
		/// Each += here is paired with a -= in OnDisable, which stops handlers being attached twice
		/// across disable and enable cycles.
		/// </summary>
		void OnEnable()
		{
			// CROSS, Prime 31 store code
			GoogleIAB.init( key );
			// The result comes back through queryInventorySucceededEvent or
			// queryInventoryFailedEvent.
			GoogleIAB.queryInventory (products);
			GoogleIAB.setAutoVerifySignatures(true);
			
			// Listen to all events for illustration purposes
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;			
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}
		
		
		/// <summary>
		/// Removes every subscription made in OnEnable. The manager's events are static, so a
		/// handler left attached would keep calling into this object after it is disabled or
		/// destroyed.
		/// </summary>
		void OnDisable()
		{
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}
		
		
		void billingSupportedEvent()
		{
			Debug.Log( "billingSupportedEvent" );
		}

		
		void billingNotSupportedEvent( string error )
		{
			Debug.Log( "billingNotSupportedEvent: " + error );
		}
		
		/// <summary>
		/// Consumes every purchase the store still reports as owned, then records each SKU's price.
		/// No reward is granted for these owned purchases; rewards are granted only in
		/// purchaseSucceededEvent.
		/// </summary>
		void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
		{
			foreach( GooglePurchase purchase in purchases)
			{
				Debug.Log(string.Format("* CROSS, Purchase Info order id {0}, product id {1},  Name {2}, state {3}, json {4}, signature {5}", 
				                        purchase.orderId, purchase.productId, 
				                        purchase.packageName, purchase.purchaseState, 
				                        purchase.originalJson, purchase.signature));
				
				// The consume result arrives through the consume events, so the receipt upload in
				// consumePurchaseSucceededEvent also runs for these purchases.
				GoogleIAB.consumeProduct(purchase.productId);
			}
			
			// Builds one InappValue for each SKU the store returned, copying its productId and
			// price.
			for(int i = 0; i < skus.Count; i++)
			{
				InappValue test = new InappValue();
				test.skus = skus[i].productId;
				
				test.price = skus[i].price;
				
				if (!InappList.Contains(test))
				{
					Debug.Log("* Purchases skusInfo : " + skus[i].productId + " skus[i].price  " + skus[i].price );
					
					InappList.Add(test);
				}
			}
		}
		
		
		/// <summary>
		/// Without knowing which products are owned, it consumes every ID in products, so any
		/// pending purchase is consumed even though no inventory was read.
		/// </summary>
		void queryInventoryFailedEvent( string error )
		{
			Debug.Log( "queryInventoryFailedEvent: " + error );
			
			for (int i = 0; i < products.Length; i++) {
				GoogleIAB.consumeProduct(products[i]);
			}
		}

		
		void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
		{
			Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
		}

		
		/// <summary>
		/// Grants the reward for the bought product ID, then reports the sale to Tapjoy with a
		/// fixed USD price per product rather than the store price held in InappList. The product
		/// is consumed after the switch.
		/// </summary>
		void purchaseSucceededEvent( GooglePurchase purchase )
		{
			Debug.Log( "purchaseSucceededEvent: " + purchase );
			switch(purchase.productId)
			{
				// Gold
			case "com.zenlalix.crossroad.gold1":
				// Gold packs pass the amount to MoneyData as a string, store a purchase marker in
				// PlayerPrefs and save it immediately; InitPopup then refreshes the shop popup.
				MoneyData.SetValue("25000");
				PlayerPrefs.SetInt("nBuyGold",1);
				PlayerPrefs.Save();
				MonoSingleton<Cross_AllShopManager>.inst.InitPopup();
				Tapjoy.TrackPurchase ("Gold25000", "USD", 1.99);
				break;
			case "com.zenlalix.crossroad.gold2":
				MoneyData.SetValue("75000");
				PlayerPrefs.SetInt("nBuyGold",2);
				PlayerPrefs.Save();
				MonoSingleton<Cross_AllShopManager>.inst.InitPopup();
				Tapjoy.TrackPurchase ("Gold75000", "USD", 4.99);
				break;
			case "com.zenlalix.crossroad.gold3":
				MoneyData.SetValue("150000");
				PlayerPrefs.SetInt("nBuyGold",2);
				PlayerPrefs.Save();
				MonoSingleton<Cross_AllShopManager>.inst.InitPopup();
				Tapjoy.TrackPurchase ("Gold150000", "USD", 9.99);
				break;
			case "com.zenlalix.crossroad.gold4":
				MoneyData.SetValue("300000");
				PlayerPrefs.SetInt("nBuyGold",2);
				PlayerPrefs.Save();
				MonoSingleton<Cross_AllShopManager>.inst.InitPopup();
				Tapjoy.TrackPurchase ("Gold300000", "USD", 14.99);
				break;
			case "com.zenlalix.crossroad.gold5":
				MoneyData.SetValue("750000");
				PlayerPrefs.SetInt("nBuyGold",2);
				PlayerPrefs.Save();
				MonoSingleton<Cross_AllShopManager>.inst.InitPopup();
				Tapjoy.TrackPurchase ("Gold750000", "USD", 29.99);
				break;
			
				// GoldPackage
			case "com.zenlalix.crossroad.gold7":
				// Gold packages add hearts through HeartData.GetHeartUP as well as gold, before
				// saving the nBuyGoldPack marker.
				MoneyData.SetValue("70000");
				HeartData.GetHeartUP(5);
				PlayerPrefs.SetInt("nBuyGoldPack",1);
				PlayerPrefs.Save();
				MonoSingleton<Cross_AllShopManager>.inst.InitPopup();
				Tapjoy.TrackPurchase ("GoldPackage1", "USD", 4.99);
				break;
			case "com.zenlalix.crossroad.gold8":
				MoneyData.SetValue("150000");
				HeartData.GetHeartUP(50);
				PlayerPrefs.SetInt("nBuyGoldPack",2);
				PlayerPrefs.Save();
				MonoSingleton<Cross_AllShopManager>.inst.InitPopup();
				Tapjoy.TrackPurchase ("GoldPackage2", "USD", 14.99);
				break;
			case "com.zenlalix.crossroad.gold9":
				MoneyData.SetValue("450000");
				HeartData.GetHeartUP(100);
				PlayerPrefs.SetInt("nBuyGoldPack",2);
				PlayerPrefs.Save();
				MonoSingleton<Cross_AllShopManager>.inst.InitPopup();
				Tapjoy.TrackPurchase ("GoldPackage3", "USD", 29.99);
				break;
				
				// Heart
			case "com.zenlalix.crossroad.heart1":
				// For heart packs in the _game or DRAGON scenes, BackButtonCheck runs only while
				// the shop popup is hidden; in any other scene it always runs.
				HeartData.GetHeartUP(10);
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				else
					MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				Tapjoy.TrackPurchase ("Heart10", "USD", 1.99);
				break;
			case "com.zenlalix.crossroad.heart2":
				HeartData.GetHeartUP(25);
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				else
					MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				Tapjoy.TrackPurchase ("Heart25", "USD", 3.99);
				break;
			case "com.zenlalix.crossroad.heart3":
				HeartData.GetHeartUP(100);
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				else
					MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				Tapjoy.TrackPurchase ("Heart100", "USD", 15.99);
				break;
			case "com.zenlalix.crossroad.heart4":
				HeartData.GetHeartUP(200);
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				else
					MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				Tapjoy.TrackPurchase ("Heart200", "USD", 24.99);
				break;
				
				// UP Life
			case "com.zenlalix.crossroad.heart5":
				// These three IDs call BuyBagMaxLife with 7, 10 or 25 and refresh no UI here.
				HeartData.BuyBagMaxLife(7);
				Tapjoy.TrackPurchase ("Bag7", "USD", 4.99);
				break;
			case "com.zenlalix.crossroad.heart6":
				HeartData.BuyBagMaxLife(10);
				Tapjoy.TrackPurchase ("Bag10", "USD", 7.99);
				break;
			case "com.zenlalix.crossroad.heart7":
				HeartData.BuyBagMaxLife(25);
				Tapjoy.TrackPurchase ("Bag25", "USD", 19.99);
				break;
				
				// Data reset
			case "com.zenlalix.crossroad.reset1":
				// reset1 to reset3 report to Tapjoy first and then call InitComplete, while reset4
				// calls Init_All before it reports.
				Tapjoy.TrackPurchase ("reset1", "USD", 4.99);
				MonoSingleton<Cross_InitManager>.inst.InitComplete();
				break;
			case "com.zenlalix.crossroad.reset2":
				Tapjoy.TrackPurchase ("reset2", "USD", 4.99);
				MonoSingleton<Cross_InitManager>.inst.InitComplete();
				break;
			case "com.zenlalix.crossroad.reset3":
				Tapjoy.TrackPurchase ("reset3", "USD", 4.99);
				MonoSingleton<Cross_InitManager>.inst.InitComplete();
				break;
			case "com.zenlalix.crossroad.reset4":
				MonoSingleton<Cross_AllInitManager>.inst.Init_All();
				Tapjoy.TrackPurchase ("reset4", "USD", 19.99);
				break;
				
				// Special package
			case "com.zenlalix.crossroad.package1":
				// Unlike the heart cases, the packages have no else branch, so outside the _game
				// and DRAGON scenes no BackButtonCheck runs.
				MonoSingleton<GameDataManager>.inst.GetGoldPackage();
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				Tapjoy.TrackPurchase ("GoldPackage", "USD", 4.99);
				break;
			case "com.zenlalix.crossroad.package2":
				MonoSingleton<GameDataManager>.inst.GetAdRemovePackage();
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				Tapjoy.TrackPurchase ("ADRemove", "USD", 9.99);
				break;
			case "com.zenlalix.crossroad.package3":
				MonoSingleton<GameDataManager>.inst.GetBagPackage();
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				Tapjoy.TrackPurchase ("BagPackage", "USD", 19.99);
				break;
			case "com.zenlalix.crossroad.package4":
				MonoSingleton<GameDataManager>.inst.GetBikingPackage();
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				Tapjoy.TrackPurchase ("BikingPackage", "USD", 49.99);
				break;
				
				// skill
			case "com.zenlalix.crossroad.skill1":
				// Each single skill grants five of one item type through
				// Cross_ItemManager.GetItem. Only the bundle cases, skill10 to skill13, also go
				// through the BackButtonCheck logic.
				Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Shotgun,5);
				Tapjoy.TrackPurchase("skill1", "USD", 1.99);
				break;
			case "com.zenlalix.crossroad.skill2":
				Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Bird,5);
				Tapjoy.TrackPurchase("skill2", "USD", 1.99);
				break;
			case "com.zenlalix.crossroad.skill3":
				Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Tornade,5);
				Tapjoy.TrackPurchase("skill3", "USD", 2.99);
				break;
			case "com.zenlalix.crossroad.skill4":
				Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Blood,5);
				Tapjoy.TrackPurchase("skill4", "USD", 2.99);
				break;
			case "com.zenlalix.crossroad.skill5":
				Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Wall,5);
				Tapjoy.TrackPurchase("skill5", "USD", 4.99);
				break;
			case "com.zenlalix.crossroad.skill6":
				Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Mine,5);
				Tapjoy.TrackPurchase("skill6", "USD", 4.99);
				break;
			case "com.zenlalix.crossroad.skill7":
				Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Immortal,5);
				Tapjoy.TrackPurchase("skill7", "USD", 7.99);
				break;
			case "com.zenlalix.crossroad.skill8":
				Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.Meteo,5);
				Tapjoy.TrackPurchase("skill8", "USD", 7.99);
				break;
			case "com.zenlalix.crossroad.skill9":
				Cross_ItemManager.GetItem(Cross_ItemManager.ItemType.BatteringRam,5);
				Tapjoy.TrackPurchase("skill9", "USD", 8.99);
				break;
			case "com.zenlalix.crossroad.skill10":
				Cross_ItemManager.AllGetItem();
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				Tapjoy.TrackPurchase("skillPackageALL", "USD", 19.99);
				break;
			case "com.zenlalix.crossroad.skill11":
				Cross_ItemManager.PackageAGetItem();
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				Tapjoy.TrackPurchase("skillPackageA", "USD", 3.99);
				break;
			case "com.zenlalix.crossroad.skill12":
				Cross_ItemManager.PackageBGetItem();
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				Tapjoy.TrackPurchase("skillPackageB", "USD", 9.99);
				break;
			case "com.zenlalix.crossroad.skill13":
				Cross_ItemManager.PackageCGetItem();
				// In Game
				if(Application.loadedLevelName == "_game" || Application.loadedLevelName == "DRAGON")
				{
					if (!MonoSingleton<GameInterface>.inst.goShopPopup.activeSelf)
						MonoSingleton<GameDataManager>.inst.BackButtonCheck();
				}
				Tapjoy.TrackPurchase("skillPackageC", "USD", 14.99);
				break;
			}
		// Runs after every case, and also when no case matched, so the purchase is consumed
		// whether or not a reward was granted.
		GoogleIAB.consumeProduct(purchase.productId);
		}

		/// <summary>
		/// Only logs the failure; nothing is granted or consumed.
		/// </summary>
		void purchaseFailedEvent( string error, int response )
		{
			Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response );
		}
		
		/// <summary>
		/// Sends the receipt only when the device has some network reachability. When offline, this
		/// class neither queues nor retries the upload for this consume.
		/// </summary>
		void consumePurchaseSucceededEvent( GooglePurchase purchase )
		{
			Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
			
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				Hashtable inputValue = NetworkManager.CreatePacket(NetworkStringKeys.Common.receipt);
				Debug.Log("order id "+purchase.productId);
				// The price comes from InappList and is "0" if the inventory query never succeeded
				// or did not list this ID.
				inputValue.Add("price", GetPriceValue(purchase.productId));
				inputValue.Add("receipt",purchase.originalJson);
				inputValue.Add("signature",purchase.signature);
				inputValue.Add("orderId",purchase.orderId);
				inputValue.Add("productId",purchase.productId);
				// Hands the packet to the NetworkManager singleton as a process named "galsafen".
				NetworkManager.NetworkProcess network = new NetworkManager.NetworkProcess("galsafen",inputValue);
				MonoSingleton<NetworkManager>.inst.StartProcess(network);
			}
		}

		/// <summary>
		/// Only logs the failure; no receipt is uploaded, because the upload runs only from the
		/// success handler.
		/// </summary>
		void consumePurchaseFailedEvent( string error )
		{
			Debug.Log( "consumePurchaseFailedEvent: " + error );
		}
	}
}
