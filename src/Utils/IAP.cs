/*
 * Sets up in-app purchasing for four consumable packs and turns completed purchases into in-game
 * currency and items. Constructing the object registers each pack under the same ID for Google
 * Play and the Apple store, then starts Unity Purchasing with this object as listener; Instance
 * creates that object on first access. Once OnInitialized stores the controller and extensions,
 * BuyProductID, GetPrice and Restore can act; before that they log or return an empty string. Each
 * purchase, new or restored, comes back through ProcessPurchase, which reports analytics,
 * validates the receipt and credits the matching reward.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using dorveno;

namespace Utils
{

    public class IAP : IStoreListener
    {
        /// <summary>
        /// Both stay null until OnInitialized runs. IsInitialized needs both, and every store call
        /// here checks it first.
        /// </summary>
        private IStoreController m_controller;
        private IExtensionProvider m_extensions;
        /// <summary>
        /// Each ID is both the product's internal ID and its store ID on both stores, so
        /// ProcessPurchase can compare definition.id against these fields directly.
        /// </summary>
        public readonly string GOLDS_PACK_BIG = "cubs_pack_big";
        public readonly string GOLDS_PACK_MEDIUM = "cubs_pack_medium";
        public readonly string GOLDS_PACK_SMALL = "cubs_pack_small";
        public readonly string GOLDS_STARTTER_PACK = "starter_pack_1";
        public IAP()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(GOLDS_PACK_BIG, ProductType.Consumable, new IDs
			{
				{ GOLDS_PACK_BIG, GooglePlay.Name },
				{ GOLDS_PACK_BIG, AppleAppStore.Name },
			});
            builder.AddProduct(GOLDS_PACK_MEDIUM, ProductType.Consumable, new IDs
			{
				{ GOLDS_PACK_MEDIUM, GooglePlay.Name },
				{ GOLDS_PACK_MEDIUM, AppleAppStore.Name },
			});
            builder.AddProduct(GOLDS_PACK_SMALL, ProductType.Consumable, new IDs
			{
				{ GOLDS_PACK_SMALL, GooglePlay.Name },
				{ GOLDS_PACK_SMALL, AppleAppStore.Name },
			});
            builder.AddProduct(GOLDS_STARTTER_PACK, ProductType.Consumable, new IDs
			{
				{ GOLDS_STARTTER_PACK, GooglePlay.Name },
				{ GOLDS_STARTTER_PACK, AppleAppStore.Name },
			});
            // Initialization is asynchronous. Success arrives in OnInitialized and failure in
            // OnInitializeFailed. That method does nothing, so after a failure IsInitialized stays
            // false for the rest of the session.
            UnityPurchasing.Initialize(this, builder);
        }

        static IAP s_instance = null;

        public static IAP Instance
        {
            get
            {
                // The first access runs the constructor and so starts store initialization. Later
                // accesses reuse the same object.
                if (s_instance == null)
                {
                    s_instance = new IAP();
                }
                return s_instance;
            }
        }

        private static Action<bool> cm;

        public void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                // WithID gives null for an ID not registered in the constructor, and that case
                // falls to the failure log below.
                Product product = m_controller.products.WithID(productId);
                
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    // The outcome is not returned here; it arrives later through ProcessPurchase
                    // or OnPurchaseFailed.
                    m_controller.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public bool IsInitialized()
        {
            return m_controller != null && m_extensions != null;
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_controller = controller;
            m_extensions = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }
		
		/// <summary>
		/// A failed or cancelled purchase credits nothing.
		/// </summary>
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
		}
		
		public string GetPrice(string productId)
		{
			if (!IsInitialized())
				return string.Empty;
			// Linear search over all products. The result is an empty string both before
			// initialization and for an unknown ID, so callers cannot tell these cases apart. The
			// price string comes already formatted by the store for the user's locale.
			foreach(Product p in m_controller.products.all)
			{
				if(p.definition.id == productId)
				{
					return p.metadata.localizedPriceString;
				}
			}
			return string.Empty;
		}

        public void Restore()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restoring is only attempted on iOS and macOS players. Any restored purchase is
            // delivered to ProcessPurchase like a new one.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_extensions.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });

            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // It only turns false when Validate throws IAPSecurityException.
            bool validPurchase = true; // Presume valid for platforms with no R.V.

            var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(UnityEngine.Purchasing.Security.GooglePlayTangle.Data(), UnityEngine.Purchasing.Security.AppleTangle.Data(), Application.bundleIdentifier);
            try
            {
                // Analytics errors are swallowed, so a reporting problem never blocks the reward
                // below. This runs before validation, so a transaction with an invalid receipt is
                // still reported.
                UnityEngine.Analytics.Analytics.Transaction(
                    e.purchasedProduct.definition.id,
                    e.purchasedProduct.metadata.localizedPrice,
                    e.purchasedProduct.metadata.isoCurrencyCode,
                    e.purchasedProduct.receipt,
                    null);
            }
            catch (Exception)
            {
            }

            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                foreach (UnityEngine.Purchasing.Security.IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
                }
            }
            catch (UnityEngine.Purchasing.Security.IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                validPurchase = false;
            }

            // Rewards by product ID: big gives 2500 gold cubes, medium 1200 and small 500. The
            // starter pack gives tank 106, 500 silver coins and 500 gold cubes, and only that
            // branch calls Save here. An unknown ID credits nothing.
            if (validPurchase)
            {
                if (e.purchasedProduct.definition.id == GOLDS_PACK_BIG)
                {
                    dorveno.wboglobal.GData.AddGoldCubes(2500);
                }
                else if (e.purchasedProduct.definition.id == GOLDS_PACK_MEDIUM)
                {
                    dorveno.wboglobal.GData.AddGoldCubes(1200);
                }
                else if (e.purchasedProduct.definition.id == GOLDS_PACK_SMALL)
                {
                    dorveno.wboglobal.GData.AddGoldCubes(500);
                }
                else if (e.purchasedProduct.definition.id.Equals(GOLDS_STARTTER_PACK))
                {
                    dorveno.wboglobal.GData.GiveTank(106);
                    dorveno.wboglobal.GData.AddSilverCoins(500);
                    dorveno.wboglobal.GData.AddGoldCubes(500);
                    dorveno.wboglobal.GData.Save();
                }
            }
            // Returned on every path, including a failed validation. Unity Purchasing therefore
            // treats each transaction as finished and does not deliver it again.
            return PurchaseProcessingResult.Complete;
        }
    }
}
