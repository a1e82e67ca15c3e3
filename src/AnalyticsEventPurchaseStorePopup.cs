/*
 * Store popup analytics event whose name depends on PopupAction and whose Data adds the trigger
 * and the store type.
 */
using System.Collections.Generic;

public class AnalyticsEventPurchaseStorePopup : AnalyticsEventBase
{
    public AnalyticsPurchaseStorePopupAction PopupAction { get; set; }
    public PurchaseStoreType StoreType { get; set; }
    public string TriggeredBy { get; set; }

    /// <summary>
    /// Open maps to Store_Open; every other PopupAction value maps to Store_Closed.
    /// </summary>
    public override string EventName => PopupAction == AnalyticsPurchaseStorePopupAction.Open
        ? AnalyticsEventTypes.StoreOpen
        : AnalyticsEventTypes.StoreClosed;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            data.Add("TriggeredBy", TriggeredBy);
            // The store type is sent as its enum member name, through ToString.
            data.Add("StoreType",StoreType.ToString());

            return data;
        }
    }
}
