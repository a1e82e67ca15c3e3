/// <summary>
/// Event-name constants shared by the analytics event classes. Notification is used by both the
/// landing and the return notification events, and StoreOpen and StoreClosed are picked at runtime
/// by the store popup event. The session start and end events use their own literal names instead
/// of entries here.
/// </summary>
public class AnalyticsEventTypes
{
    public const string SessionNumber = "SessionNumber";
    public const string LevelUp = "Level_Up";
    public const string Notification = "Notification_Clicked";
    public const string AdShown = "Ad_Shown";
    public const string AdClicked = "Ad_Clicked";
    public const string RVShown = "RV_Shown";
    public const string PopupOpened = "Popup_Opened";
    public const string PopupClosed = "Popup_Closed";
    public const string InApp = "InApp_Purchase";
    public const string RVCompleted = "RV_Completed";
    public const string PlayerAttribution = "Player_Attribution";
    public const string EnergyUpdate = "Energy_Update";
    public const string MapUnlocked = "Map_Unlocked";
    public const string TilePlayed = "Tile_Played";
    public const string TileStarted = "Tile_Started";
    public const string TutorialFinished = "Tutorial_End";
    public const string StoreOpen = "Store_Open";
    public const string StoreClosed = "Store_Closed";
    public const string AcceptGDPR = "GDPR";
}
