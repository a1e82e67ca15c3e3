/// <summary>
/// Whether a purchase store popup was opened or closed.
/// </summary>
public enum AnalyticsPurchaseStorePopupAction
{
    Open = 0,
    Close = 1
}
