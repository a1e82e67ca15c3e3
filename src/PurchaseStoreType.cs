/// <summary>
/// Purchase store kinds, as taken by SendPurchaseStorePopupEvent: VIP, subscription, or regular.
/// </summary>
public enum PurchaseStoreType
{
    VipStore = 0,
    SubscriptionStore = 1,
    RegularStore = 2,
}
