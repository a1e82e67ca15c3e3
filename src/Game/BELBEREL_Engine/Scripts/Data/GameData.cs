/*
 * Plain data for a list of map descriptions, each carrying an id, a name and a size.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    public class GameData
    {
        public List<MapDescription> maps;
    }

    [System.Serializable]
    public class MapDescription
    {
        public string id;
        public string name;
        public int size;
    }
}
