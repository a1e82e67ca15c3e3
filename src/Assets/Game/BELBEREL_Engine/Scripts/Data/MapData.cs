using System;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Game.RVSystem;

namespace Assets.Game.BELBEREL_Engine.Scripts.Data
{
    /// <summary>
    /// One map as its JSON file holds it: a Width by Depth grid of tiles indexed [x, z], the stars
    /// that unlock it and its rewarded-video coin limits. Name is set to the map id on load.
    /// </summary>
    [Serializable]
    public class MapData
    {
        public string Name;
        public int Width;
        public int Depth;
        public int RequiredStarsAmount;
        public CoinsRVSystem CoinsRvSystem;
        public TileMapData[,] _tiles;
    }
}
