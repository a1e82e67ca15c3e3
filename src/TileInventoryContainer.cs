/*
 * Serializable snapshot of per-map tile progress, made of star lists, decoration counts and coin
 * totals, written to JSON under the names Stars, Decorations and Coins.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject]
public class TileInventoryContainer
{
    [JsonProperty(PropertyName = "Stars")]
    public Dictionary<string, List<int>> StarsProperty = new Dictionary<string, List<int>>();
    [JsonProperty(PropertyName = "Decorations")]
    public Dictionary<string, int> DecorationsProperty = new Dictionary<string, int>();
    [JsonProperty(PropertyName = "Coins")]
    public Dictionary<string, double> CoinsSpentProperty = new Dictionary<string, double>();
}
