/*
 * In-app purchase analytics event for the purchase stages, copying item, price, currency, sale,
 * transaction, token and purchase-type details into Data under keys matching the field names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Stage labels for ActionType; ActionType is a plain string, so these constants are a convention
/// and nothing here checks that one of them is used.
/// </summary>
public class AnalyticsPurchaseActionType
{
    public const string Open = "Open";
    public const string Approved = "Approved";
    public const string Failed = "Failed";
}
public class AnalyticsEventInAppPurchase : AnalyticsEventBase
{
    public int adNumber;
    
    public string ActionType;
    
    public string ErrorMessage;
    
    public string ItemType;
    
    public decimal ItemPrice;
    
    public string PriceCurrency;
    
    public string TriggeredBy;
    
    public string CurrentSale;
    
    public string TransactionId;
    
    public string UserToken;
    
    public string Receipt;
    
    public string PurchaseType;
    
    public Dictionary<string, double> ItemTypeAmount;
    
    public override string EventName => AnalyticsEventTypes.InApp;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;
            
            data.Add("ActionType", ActionType);
            data.Add("ErrorMessage", ErrorMessage);
            data.Add("ItemType", ItemType);
            // ItemPrice is boxed as a decimal, so the payload holds a decimal rather than a
            // double.
            data.Add("ItemPrice", ItemPrice);
            data.Add("TriggeredBy", TriggeredBy);
            data.Add("CurrentSale", CurrentSale);
            data.Add("PriceCurrency", PriceCurrency);
            data.Add("TransactionId", TransactionId);
            data.Add("UserToken", UserToken);
            data.Add("PurchaseType", PurchaseType);
            // The dictionary is added by reference, so a null ItemTypeAmount stays null and later
            // changes to it show in the payload.
            data.Add("ItemTypeAmount", ItemTypeAmount);

            return data;
        }
    }
}
