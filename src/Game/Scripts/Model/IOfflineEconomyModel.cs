/*
 * Single operation that calculates game resources added while offline.
 */
namespace Game.Scripts.Model
{
	public interface IOfflineEconomyModel
	{
		void CalculateAddedOfflineGameResources();
	}
}
