/*
 * Tile-played analytics event that flattens a TilePlayedAnalytics record into Data, one key per
 * field, with the missing blocks sent as their inventory dictionary.
 */
using System.Collections.Generic;

public class AnalyticsEventTilePlayed : AnalyticsEventBase
{
    public TilePlayedAnalytics TilePlayedAnalytics { get; set; }

    public override string EventName => AnalyticsEventTypes.TilePlayed;
    
    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;

            // TilePlayedAnalytics must be set before Data is read, and so must its MissingBlocks,
            // or the getter throws NullReferenceException.
            data.Add("StarsWon", TilePlayedAnalytics.StarsWon);
            data.Add("MapID", TilePlayedAnalytics.MapId);
            data.Add("TotalStarsWon", TilePlayedAnalytics.TotalStarsWon);
            data.Add("MissingBlocksAmount", TilePlayedAnalytics.MissingBlockAmount);
            data.Add("PlayLength", TilePlayedAnalytics.PlayLength);
            data.Add("MissingBlocks", TilePlayedAnalytics.MissingBlocks.MapTilesInventoryDictionary);
            data.Add("TileID", TilePlayedAnalytics.TileId);
            data.Add("IsVip", TilePlayedAnalytics.IsVip);
            data.Add("CoinsSpend", TilePlayedAnalytics.CoinsSpend);
            data.Add("IsFinished", TilePlayedAnalytics.IsFinished);
            return data;
        }
    }
}
