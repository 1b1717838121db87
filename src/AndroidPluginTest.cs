/*
 * Shows a button that asks this GameObject's BillingWrapper to buy an item, and logs each
 * completed purchase it reports.
 */
using UnityEngine;

public class AndroidPluginTest : MonoBehaviour
{
    void Start()
    {
        // Needs a BillingWrapper on this GameObject.
        GetComponent<BillingWrapper>().PurchaseCompleted += HandlePurchaseCompleted;
    }

    private void HandlePurchaseCompleted (object sender, PurchaseStateInfo e)
    {
        Debug.Log("Purchased: " + e.productId + " payload: " + e.developerPayload);
    }

    void OnGUI() {
        if (GUILayout.Button("Buy TestItem"))
        {
            GetComponent<BillingWrapper>().Purchase("test_001", "blablabla");
        }
    }
}
