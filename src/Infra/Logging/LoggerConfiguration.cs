using System;

namespace Infra.Logging
{
    /// <summary>
    /// The logging settings asset that LoggerConfigurationInstaller binds; the console logger
    /// needs no settings, so it holds none.
    /// </summary>
    [Serializable]
    public class LoggerConfiguration
    {
    }
}
