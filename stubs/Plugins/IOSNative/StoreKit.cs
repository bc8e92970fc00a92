// Stand-in for the StoreKit part of the SA iOS Native plug-in (namespace SA.IOSNative.StoreKit)
// and its native pop-up helper. The App Store is not reachable here, so billing answers unpaid:
// the store initialises, and every purchase completes as cancelled. Results arrive on a later
// frame, as from the device.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using UnityEngine;

namespace SA.IOSNative.StoreKit
{
    public enum PurchaseState
    {
        Purchased,
        Failed,
    }

    /// <summary>
    /// Outcome of one purchase.
    /// </summary>
    public class PurchaseResult : Result
    {
        public PurchaseResult(string productIdentifier, Error error) : base(error)
        {
            ProductIdentifier = productIdentifier;
            TransactionIdentifier = string.Empty;
            State = PurchaseState.Failed;
        }

        public string ProductIdentifier { get; private set; }

        public string TransactionIdentifier { get; private set; }

        public PurchaseState State { get; private set; }
    }

    public class PaymentManager
    {
        // StoreKit's SKError codes.
        const int ERROR_UNKNOWN = 0;
        const int ERROR_PAYMENT_CANCELLED = 2;
        const int ERROR_PRODUCT_NOT_AVAILABLE = 5;

        static readonly PaymentManager s_Instance = new PaymentManager();

        public static event Action<Result> OnStoreKitInitComplete;
        public static event Action<PurchaseResult> OnTransactionComplete;

        readonly List<string> m_ProductIds = new List<string>();
        bool m_StoreLoaded = false;

        public static PaymentManager Instance
        {
            get { return s_Instance; }
        }

        internal static void ResetState()
        {
            s_Instance.m_ProductIds.Clear();
            s_Instance.m_StoreLoaded = false;
        }

        /// <summary>
        /// Registers a product the store should load.
        /// </summary>
        public void AddProductId(string productId)
        {
            if (string.IsNullOrEmpty(productId) || m_ProductIds.Contains(productId))
                return;
            m_ProductIds.Add(productId);
        }

        /// <summary>
        /// Loads the registered products. The store always initialises; OnStoreKitInitComplete
        /// reports it on a later frame.
        /// </summary>
        public void LoadStore(bool forceLoad)
        {
            m_StoreLoaded = true;
            Debug.Log(string.Format("[StoreKit] store loaded with {0} products", m_ProductIds.Count));
            EngineHost.Post(() =>
            {
                Action<Result> handler = OnStoreKitInitComplete;
                if (handler != null)
                    handler(new Result());
            });
        }

        /// <summary>
        /// Starts a purchase; OnTransactionComplete reports it on a later frame. It fails when the
        /// store is not loaded or does not know the product, and is cancelled otherwise.
        /// </summary>
        public void BuyProduct(string productId)
        {
            PurchaseResult result;
            if (!m_StoreLoaded)
            {
                result = new PurchaseResult(productId, new Error(ERROR_UNKNOWN, "Store is not loaded"));
            }
            else if (!m_ProductIds.Contains(productId))
            {
                result = new PurchaseResult(productId, new Error(ERROR_PRODUCT_NOT_AVAILABLE, "Product not available: " + productId));
            }
            else
            {
                result = new PurchaseResult(productId, new Error(ERROR_PAYMENT_CANCELLED, "Payment cancelled"));
            }

            Debug.Log(string.Format("[StoreKit] BuyProduct {0}: {1}", productId, result.State));
            EngineHost.Post(() =>
            {
                Action<PurchaseResult> handler = OnTransactionComplete;
                if (handler != null)
                    handler(result);
            });
        }
    }
}

/// <summary>
/// Native iOS alerts. With no device screen the message goes to the log.
/// </summary>
public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message)
    {
        Debug.Log(string.Format("[iOS alert] {0}: {1}", title, message));
    }
}
