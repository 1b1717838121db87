/*
 * Bridges Unity to an Android billing plugin: Start creates the Java object on Android and
 * registers callbacks by GameObject and method name, and the public methods forward calls to it.
 * Purchase-state messages arrive as ';'-separated "key:value" text, are parsed into
 * PurchaseStateInfo objects and queued, and Update raises PurchaseCompleted for each one in
 * arrival order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;


/// <summary>
/// Bang Bang Protech - Billing Wrapper
/// </summary>
public class BillingWrapper : MonoBehaviour
{
    EventHandler<PurchaseStateInfo> purchaseCompleted;
    public event EventHandler<PurchaseStateInfo> PurchaseCompleted
    {
        add
        {

            // Delegates compare by target and method, so subscribing the same handler twice still
            // calls it once per purchase.
            if (purchaseCompleted == null || !purchaseCompleted.GetInvocationList().Contains(value))
                purchaseCompleted += value;
        }
        remove
        {
            purchaseCompleted -= value;
        }
    }
    protected void OnPurchaseCompleted(PurchaseStateInfo info)
    {
        // Reads the field once so the null check and the call use the same delegate even if a
        // handler is removed in between.
        EventHandler<PurchaseStateInfo> handler = this.purchaseCompleted;
        if (handler != null)
        {
            handler(this, info);
        }
    }

    /// <summary>
    /// Each member's ToString() is sent as the Java method name, so these names must match the
    /// plugin's methods exactly.
    /// </summary>
    private enum BillingMethods
    {
        checkBillingSupported,
        registerCallback,
        requestPurchase,
        rateGame,
        openUrl
    }


    /// <summary>
    /// PurchaseStateInfo parses these names with Enum.Parse, so they must match the text the plugin
    /// sends.
    /// </summary>
    public enum PurchaseState
    {
        PURCHASED,
        CANCELED,
        REFUNDED, // Refund feature not implemented
    }

    // ordinals should match IMarketBillingService.ResponseCode
    public enum ResponseCode
    {
        RESULT_OK,
        RESULT_USER_CANCELED,
        RESULT_SERVICE_UNAVAILABLE,
        RESULT_BILLING_UNAVAILABLE,
        RESULT_ITEM_UNAVAILABLE,
        RESULT_DEVELOPER_ERROR,
        RESULT_ERROR,
    }

    private AndroidJavaObject jObject;
    /* if the game is in some point of purchase process of purchasing we will store
     * the purchase until we are ready for it */
    List<PurchaseStateInfo> pendingPurchases = new List<PurchaseStateInfo>();

    // Use this for initialization
    void Start()
    {
        // Callbacks are addressed by this GameObject's name and the method names given here, so
        // renaming the object or those methods stops delivery.
        if (Application.platform == RuntimePlatform.Android)
        {
            jObject = new AndroidJavaObject("com.valrerio.billing.BillingWrapper");
            jObject.CallStatic("registerCallback", "onBillingSupported", this.name,"MyCallBack");
            jObject.Call(BillingMethods.checkBillingSupported.ToString());

            jObject.CallStatic("registerCallback", "onPurchaseStateChanged", this.name, "PurchaseStateChangedCallback");
        }
    }


    public void Purchase(string productId, string developerPayload)
    {
        Debug.Log("Purchase: " + productId);

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // Relies on Start having created jObject; a null payload is sent as an empty
                // string.
                if (developerPayload == null)
                    developerPayload = string.Empty;

                jObject.Call(BillingMethods.requestPurchase.ToString(), productId, developerPayload);
                break;
            default:
                Debug.LogWarning("no billing plugin for platform " + Application.platform + " found");
                break;
        }

    }

    private void RequestPurchaseResponseCallback(string msg)
    {
        Debug.Log("purchase request received: " + msg);
    }

    private void RequestProductInformation(string productId)
    {
    }

    private void RequestProductInformation(string[] ids)
    {
    }

    private void PurchaseStateChangedCallback(string msg)
    {
        Debug.Log("purchase state changed: " + msg);
        Hashtable parameters = ParseCallbackMessage(msg);
        var ps = new PurchaseStateInfo(parameters);
        pendingPurchases.Add(ps);
    }

    public void RateGame(string appId)
    {
        jObject.Call(BillingMethods.rateGame.ToString());

    }

    void Update()
    {
        while(pendingPurchases.Count>0)
        {
         // Removes the item only after dispatching it, so if a handler throws, the item stays at
         // the head and is sent again on the next frame.
         OnPurchaseCompleted(pendingPurchases[0]);
         pendingPurchases.RemoveAt(0);
        }
    }



    public void OpenURL(string url)
    {
        jObject.CallStatic(BillingMethods.openUrl.ToString(), url);
    }


    Hashtable ParseCallbackMessage(string msg)
    {
        // Example: "itemId:a;quantity:1" gives itemId → "a" and quantity → "1". Each component
        // needs a ':' or e[1] throws, and a repeated key makes Add throw.
        Hashtable t = new Hashtable();
        var components = msg.Split(';');
        foreach (var c in components)
        {
            var e = c.Split(':');
            t.Add(e[0], e[1]);
        }

        return t;
    }



}
