namespace ColorGarden.Initialization.Service.AF
{
    /// <summary>
    /// The install attribution data IAppsFlyerService reports; nothing reads its contents.
    /// </summary>
    public class AppsflyerConversionData
    {
    }
}
