/*
 * Session-start analytics event that attaches one tile inventory snapshot under TileInventory; the
 * end event sends a second, necessary snapshot as well.
 */
using System.Collections.Generic;

public class AnalyticsEventStartSession : AnalyticsEventBase
{
    public TileInventoryContainer TileInventoryContainer { get; set; }

    public override string EventName => "Session_Start";

    public override Dictionary<string, object> Data
    {
        get
        {
            Dictionary<string, object> data = base.Data;
            data.Add("TileInventory", TileInventoryContainer);
            return data;
        }
    }
}
