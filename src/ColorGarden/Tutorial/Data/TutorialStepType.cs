/*
 * Which screen a tutorial step belongs to: tile builder or lobby.
 */
namespace ColorGarden.Tutorial.Data
{
    public enum TutorialStepType
    {
        TileBuilder,
        Lobby
    }
}
