using System.IO;
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// Takes a picture of the screen and saves it as a PNG in the app's data folder for sharing;
    /// each photo replaces the last one.
    /// </summary>
    public class PhotoshootHelper : MonoBehaviour, IPhotoshootHelper
    {
        private const string PhotoFileName = "SharedTile.png";

        public string SavePhotoForSharing()
        {
            var photo = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false, false);
            photo.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            photo.Apply();

            string path = Path.Combine(Application.persistentDataPath, PhotoFileName);
            File.WriteAllBytes(path, photo.EncodeToPNG());
            Destroy(photo);
            return path;
        }
    }
}
