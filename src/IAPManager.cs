using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour,IStoreListener
{
	//IAP function
	private static IStoreController m_StoreController;
	//IAP function
	private static IExtensionProvider m_StoreExtensionProvider;

	//Manager
	public List<ProductPurchase> ProductListConsume;
	private static List<string> ProductName;

	private  static Action<bool> bw;

	void Start ()
	{
		//initlaize IAP
		if (m_StoreController == null) 
		{
			InitializePurchasing ();
		}
	}

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        ProductName = new List<string>();

		for (int i = 0; i < ProductListConsume.Count; i++)
		{
			ProductName.Add("consume " + i);
			//add product by product list id of re and add to product name
			builder.AddProduct(ProductName[i], ProductType.Consumable, new IDs
                {
					//apple
                    {ProductListConsume[i].productNameApple, AppleAppStore.Name},
					//google
                    {ProductListConsume[i].productNameGooglePlay, GooglePlay.Name},
                });
        }

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductConsume(int indexProduct)
    {
        BuyProductID(ProductName[indexProduct]);
    }
    //buy product when you done clic by product id (speciall)
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            //selec product form product name id
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        //If not initialized
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        //If not intilized
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases
            apple.RestoreTransactions((result) => {Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");});
        }
        //if not apple
        else
        {
             Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

  
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    //buy product done
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        //check all product
        for (int i = 0; i < ProductName.Count; i++)
		{
			// A product has been purchased by this user.
			if(string.Equals(args.purchasedProduct.definition.id, ProductName[i], StringComparison.Ordinal))
			{
                //add reward to user
				AddCoin(i);
			}else{
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
		}
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    //add product buy
    private void AddCoin(int _index)
    {
		switch(_index){
			case 0:
            FindObjectOfType<Menu>().Purchase(0);
			break;
			case 1:
            FindObjectOfType<Menu>().Purchase(1);
			break;
            case 2:
            FindObjectOfType<Menu>().Purchase(2);
			break;
        }
       
    }
}
