/*
 * Turns a parsed purchase callback table into typed fields and serves as the event data passed to
 * PurchaseCompleted.
 */
using System;
using UnityEngine;
using System.Collections;

public class PurchaseStateInfo : EventArgs
{
    public BillingWrapper.PurchaseState purchaseState;
    public string productId;
    public int quantity;
    public DateTime purchaseTime;
    public string developerPayload;

    public PurchaseStateInfo(Hashtable table)
    {
        // A missing key gives null from the Hashtable, which makes this and the other Parse calls
        // throw.
        purchaseState = (BillingWrapper.PurchaseState)Enum.Parse(typeof(BillingWrapper.PurchaseState), table["purchaseState"] as string);
        productId = table["itemId"] as string;
        quantity = int.Parse(table["quantity"] as string);
        // The value is read as DateTime ticks, in 100-nanosecond units since year 1.
        purchaseTime = new DateTime(long.Parse(table["purchaseTime"] as string));
        developerPayload = table["developerPayload"] as string;
    }
}
