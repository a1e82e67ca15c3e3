/*
 * Tile-start analytics event that copies the map id, tile cost, tile id and VIP flag from
 * TileStartedEventData, which must be set before Data is read or the getter throws.
 */
using System.Collections.Generic;

public class AnalyticsEventTileStarted : AnalyticsEventBase
{
    public TileStartedEventData TileStartedEventData { get; set; }

    public override string EventName => AnalyticsEventTypes.TileStarted;

    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;

            data.Add("MapID", TileStartedEventData.MapId);
            data.Add("TileCost", TileStartedEventData.TileCost);
            data.Add("TileID", TileStartedEventData.TileId);
            data.Add("IsVIP", TileStartedEventData.IsVip);

            return data;
        }
    }
}
