/*
 * Single operation that saves a photo for sharing and returns a string.
 */
namespace ColorGarden
{
	public interface IPhotoshootHelper
	{
        string SavePhotoForSharing();
	}
}
