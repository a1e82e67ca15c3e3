/*
 * Carries a level's grid placement and whether building it should spend energy.
 */
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    public class TileBuilderData
    {
	    public Vector2Int LevelPlacement { get; set; }

	    public bool SpendEnergy { get; set; }

	    public TileBuilderData(Vector2Int levelPlacement, bool spendEnergy)
	    {
		    LevelPlacement = levelPlacement;
		    SpendEnergy = spendEnergy;
	    }
    }
}
