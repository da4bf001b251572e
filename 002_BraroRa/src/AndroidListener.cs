/*
 * Turns Google Play billing plugin events into in-game rewards. OnEnable and OnDisable add and
 * remove the same handlers. A successful purchase credits money or blood according to its product
 * id, then asks the store to consume it. The consume result, success or failure, ends the cash
 * loading state in the game data manager.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class AndroidListener : MonoBehaviour {
	
	private static System.Collections.Generic.Dictionary<string,int> vr;
	
    /// <summary>
    /// Each subscription here has a matching removal in OnDisable; adding one without the other
    /// leaves a static event holding a handler on a disabled or destroyed listener.
    /// </summary>
    void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }
	
	
    void OnDisable()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }
	
	
    void billingSupportedEvent()
    {
    }
	
		
    void billingNotSupportedEvent( string error )
    {
    }
	
	
    void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
    {
		// Requests consumption of every SKU the inventory query returned, not only the ones listed
		// in purchases.
		for( int i = 0; i < skus.Count; ++i )
			GoogleIAB.consumeProduct( skus[i].productId );
	}
	
	
    void queryInventoryFailedEvent( string error )
    {
    }
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
    {
	}
	
	void purchaseSucceededEvent( GooglePurchase purchase )
    {
		// Ids must match AndroidInAppManager.products exactly; for example the money25000_ id
		// passes "25000" to MoneyData.SetValue. An id with no case grants nothing but is still
		// consumed below.
		switch( purchase.productId )
		{
		case "com.zenlalix.money10000_" : MoneyData.SetValue( "10000" );
			break;
		case "com.zenlalix.money25000_" : MoneyData.SetValue( "25000" );
			break;
		case "com.zenlalix.money75000_" : MoneyData.SetValue( "75000" );
			break;
		case "com.zenlalix.money200000_": MoneyData.SetValue( "200000" );
			break;
		case "com.zenlalix.money750000_": MoneyData.SetValue( "750000" );
			break;
		case "com.zenlalix.blood5": LifeData.SetValue( "5" );
			break;
		case "com.zenlalix.blood15": LifeData.SetValue( "15" );
			break;
		case "com.zenlalix.blood50": LifeData.SetValue( "50" );
			break;
		}
		
		// Consuming after the reward is credited lets the same consumable be bought again; the
		// outcome arrives through the consume events below.
		GoogleIAB.consumeProduct(purchase.productId);
		
		Debug.Log("Complete Success");
	}
	
	
	/// <summary>
	/// Clears the cash loading state when a purchase fails.
	/// </summary>
	void purchaseFailedEvent( string error )
    {
		MonoSingleton<GameDataManager>.inst.OffCashLoading();
    }
	
	
    void consumePurchaseSucceededEvent( GooglePurchase purchase )
    {
	 	MonoSingleton<GameDataManager>.inst.OffCashLoading();
    }
	
	
    void consumePurchaseFailedEvent( string error )
    {
		MonoSingleton<GameDataManager>.inst.OffCashLoading();
    }
	
	
}
