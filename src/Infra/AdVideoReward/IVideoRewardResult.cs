namespace Infra.AdVideoReward
{
    /// <summary>
    /// What a played video grants; each reward type carries its own values.
    /// </summary>
    public interface IVideoRewardResult
    {
    }
}
