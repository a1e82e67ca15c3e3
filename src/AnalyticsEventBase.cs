/*
 * Base type for analytics events, carrying player, session, device and balance values that callers
 * set before sending. It exposes them in two ways: GetData reflects over every public property of
 * the runtime type, while Data builds the fixed-key dictionary that AnalyticsManager serializes as
 * the event's properties. Subclasses supply EventName and may override Data to add their own keys.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public abstract class AnalyticsEventBase
{
    #region Abstracts
    public abstract string EventName { get; }
    #endregion

    #region Properties

    public int EventID { get; set; }
    public int PlayerLevel { get; set; }
    public uint SessionID { get; set; }

    public string Version { get; set; }
    public string GameID { get; set; }
    public string JellyID { get; set; }
    public string IP { get; set; }

    public string UDID { get; set; }
    public string IDFA { get; set; }
    public string AppsFlyerID { get; set; }
    public string OS { get; set; }
    public string ApplicationPlatrofm { get; set; }
    public int EnergyBalance { get; set; }
    public double CoinsBalance { get; set; }
    public int StarBalance { get; set; }
    public double CoinsPerMinute { get; set; }
    #endregion

    /// <summary>
    /// Uses GetType, so a subclass's own public properties are included too, as are EventName and
    /// Data; keys are the C# property names, not the keys used by Data.
    /// </summary>
    public Dictionary<string, object> GetData()
    {
        var dataType = this.GetType();

        var properties = dataType.GetProperties();

        var propertyDictionary = new Dictionary<string, object>();

        foreach (var property in properties)
            propertyDictionary.Add(property.Name, property.GetValue(this));

        return propertyDictionary;
    }

    #region EventDataProperties

    /// <summary>
    /// A new dictionary is built on every read, so it reflects the property values at that moment.
    /// Several keys differ from the property names: EventID is sent as EventNumber, SessionID as
    /// SessionNumber, OS as OperatingSystem and CoinsPerMinute as CoinsPerMinutes.
    /// </summary>
    public virtual Dictionary<string, object> Data => new Dictionary<string, object>
    {
        {"GameID", GameID},
        {"JellyID", JellyID},
        {"EventNumber",EventID},
        {"PlayerLevel",PlayerLevel},
        {"SessionNumber",SessionID},
        {"OperatingSystem",OS},
        {"ApplicationPlatform",ApplicationPlatrofm},
        {"Version",Version},
        {"UDID",UDID},
        {"IDFA",IDFA},
        {"AppsflyerID",AppsFlyerID },
        {"IP",IP },
        {"EnergyBalance",EnergyBalance },
        {"CoinsBalance",CoinsBalance },
        {"StarBalance",StarBalance },
        {"CoinsPerMinutes",CoinsPerMinute }
    };
    #endregion
}
