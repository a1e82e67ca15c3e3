/*
 * Session-end analytics event that carries the session length and two tile inventory snapshots,
 * reached and still necessary, each added to Data as an object.
 */
using System.Collections.Generic;

public class AnalyticsEventEndSession : AnalyticsEventBase
{
    public TileInventoryContainer TileInventoryContainer { get; set; }
    public TileInventoryContainer NecessaryTileInventoryContainer { get; set; }
    public int SessionLength { get; set; }

    /// <summary>
    /// The name is a literal, not taken from AnalyticsEventTypes; the start event uses the matching
    /// Session_Start literal.
    /// </summary>
    public override string EventName => "Session_End";

    public override Dictionary<string, object> Data
    {
        get
        {
            Dictionary<string, object> data = base.Data;
            data.Add("SessionLength",SessionLength);
            data.Add("TileInventory",TileInventoryContainer);
            data.Add("NecessaryTileInventory",NecessaryTileInventoryContainer);

            return data;
        }
    }
}
