/// <summary>
/// Record of one tile play, finished or not as IsFinished records, holding stars, missing blocks,
/// play length, VIP flag and coins spent for the tile-played event.
/// </summary>
public class TilePlayedAnalytics
{
    public int StarsWon { get; set; }

    public string MapId { get; set; }

    public int TotalStarsWon { get; set; }
    
    public int MissingBlockAmount { get; set; }
    
    public float PlayLength { get; set; }
    
    public MissingBlocks MissingBlocks { get; set; }

    public string TileId { get; set; }
    public bool IsVip { get; set; }
    public double CoinsSpend { get; set; }
    public bool IsFinished { get; set; }
}
