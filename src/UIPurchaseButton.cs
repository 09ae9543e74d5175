using UnityEngine;
using System.Collections.Generic;

public class UIPurchaseButton : MonoBehaviour
{
    public InAppPurchaseManager.ProductID m_productId;
    public bool m_autoPurchaseWhenClick = true;

    /// <summary>
    /// NGUI sends OnClick to this component when the object is tapped.
    /// </summary>
    private void OnClick()
    {
        if (m_autoPurchaseWhenClick == true)
        {
            PerformPurchase();
        }
    }

    /// <summary>
    /// in case m_autoPurchaseWhenClick is off, we need to call this to trigger purchase
    /// </summary>
    public void PerformPurchase()
    {
		string eventName = "click purchase";
		Dictionary<string, object> dict = new Dictionary<string, object> ();
		// The analytics "cost" field holds the product ID name, not a price.
		dict.Add ("cost", m_productId.ToString ());
		UnityEngine.Analytics.Analytics.CustomEvent (eventName, dict);

        Singleton<InAppPurchaseManager>.Instance.PurchaseProduct(m_productId);
    }
}
