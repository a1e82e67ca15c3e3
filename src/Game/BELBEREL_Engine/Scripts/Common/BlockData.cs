/*
 * Holds one block's catalogue entry as read from JSON, where the "ImageFileNames" key fills the
 * path list. It turns those paths into Resources assets. Textures load from the full path without
 * its extension, while sprites load by the second path segment from the Tiles folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.BELBEREL_Engine.Scripts.Data.Types;
using Newtonsoft.Json;
using UnityEngine;

    [Serializable]
    public class BlockData
    {
        public int Id;
        public string Name;
        public BlockCategoryType Category;
        public BlockSizeType Size;
        public bool IsVIP;
        public bool IsDecoration;

        [JsonProperty("ImageFileNames")] public List<string> ImageFileNamesJSON;

        public Sprite GetRandomSprite()
        {
            // Unity's integer Random.Range excludes the maximum. An empty list therefore yields 0,
            // which GetSpriteAt and GetTextureAt turn into null through their Count check.
            var index = UnityEngine.Random.Range(0, ImageFileNamesJSON.Count);
            return GetSpriteAt(index);
        }

        public Texture2D GetRandomTexture()
        {
            var index = UnityEngine.Random.Range(0, ImageFileNamesJSON.Count);
            return GetTextureAt(index);
        }
        
        public Texture2D GetTextureAt(int index)
        {
            if (index >= ImageFileNamesJSON.Count) return null;
            
            // Drops everything from the first dot, so "Tiles/Rock.png" becomes the Resources path
            // "Tiles/Rock".
            var name = ImageFileNamesJSON[index].Split('.')[0];
            var split = name.Split('/')[1];
            
            return UnityEngine.Resources.Load<Texture2D>(name);
        }

        public Sprite GetSpriteAt(int index)
        {
            if (index >= ImageFileNamesJSON.Count) return null;
            
            // For "Blocks/ Rock.png", this takes " Rock", which is trimmed and loaded as
            // "Tiles/Rock".
            var name = ImageFileNamesJSON[index].Split('.')[0].Split('/')[1];
            name = name.TrimStart();
            return UnityEngine.Resources.Load<Sprite>($"Tiles/{name}");
        }

        /// <summary>
        /// One shared instance marked by Id 0, so any change made to it is seen by every caller.
        /// </summary>
        public static readonly BlockData Empty = new BlockData()
        {
            Id = 0
        };
    }
