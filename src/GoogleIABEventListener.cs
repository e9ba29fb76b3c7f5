/*
 * Bridges Google Play billing callbacks into the game by subscribing each handler to a static
 * GoogleIABManager event while the component is enabled. Once billing is reported as supported,
 * the inventory for Common.skuIdentifiers is queried. On success, some unconsumed purchases are
 * consumed and GameManager is told the product list arrived. Purchases awaiting verification go to
 * PHPHandler with the device identifier. Consume results, failures and cancellations are reported
 * to GameManager. The inventory handler sets GameManager.isFakePurchase and the consume handler
 * reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoogleIABEventListener : MonoBehaviour {

	void OnEnable()
	{
		// Listen to billing events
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
	/// Removes exactly the handlers added in OnEnable. The events are static, so a handler left
	/// attached would keep this component referenced and keep receiving callbacks after it is
	/// disabled or destroyed.
	/// </summary>
	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}


	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent" );
		// Inventory is queried only after billing is confirmed as supported, so the inventory
		// success and failure handlers below run as a result of this call.
		GoogleIAB.queryInventory( Common.skuIdentifiers );
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}
	
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( "queryInventorySucceededEvent" );
		Debug.Log( "sku count: " + skus.Count);

		foreach (GooglePurchase purchase in purchases)
		{
			// The order id is used directly as a PlayerPrefs key. A purchase with no stored entry,
			// or with a waiting status of 0, is consumed. The flag is set first so the later
			// consume callback shows no screw notification.
			if (!PlayerPrefs.HasKey( purchase.orderId)
				||PlayerData.GetWaitingOrderStatus(purchase.orderId) == 0)
			{
				GameManager.isFakePurchase = true;
				GoogleIAB.consumeProduct(purchase.productId);
			}
		}

		// An empty sku list means GameManager gets no product-list callback at all.
		if (skus.Count > 0) 
		{
			GameManager.OnProductListReceived ();
		}
	}
	
	
	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
		GameManager.OnProductListRequestFailed();
	}
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )	
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
		PHPHandler.VerifyPurchaseComplete(signature, SystemInfo.deviceUniqueIdentifier, purchaseData);
	}	
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "purchaseSucceededEvent: " + purchase);
	}


	void purchaseFailedEvent( string error )
	{
		Debug.Log( "purchaseFailedEvent: " + error );

		// Any error text containing 1005 is reported as a user cancellation, and every other error
		// as a failure.
		if(error.Contains("1005"))
		{
			GameManager.OnPurchaseCancelled("User Cancelled");
		} else {
			GameManager.OnPurchaseFailed (error); 
		}
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
		// Stores the consumed purchase's JSON with status 0 before notifying GameManager. The
		// notification appears only when verification is being continued and the consume did not
		// come from the inventory check.
		PlayerData.SaveWaitingVerifyPurchase(0, purchase.ToJSONString());
		GameManager.OnPurchaseSuccessful(purchase);

		if (GameManager.IsContinueVerify && !GameManager.isFakePurchase) 
		{
			GameManager.ShowNotification("You have received " + GameManager.LastPurchaseAmount + " Screws");
		}
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
		GameManager.OnPurchaseFailed (error);
	}
}
