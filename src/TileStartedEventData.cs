/// <summary>
/// Map, tile, cost and VIP flag captured when a tile starts.
/// </summary>
public class TileStartedEventData
{
    public string MapId { get; set; }

    public double TileCost { get; set; }

    public string TileId { get; set; }

    public bool IsVip { get; set; }
}
