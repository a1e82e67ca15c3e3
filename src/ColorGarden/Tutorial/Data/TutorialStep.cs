/*
 * Holds tutorial step records and the numeric ids that the tutorial model and controllers compare
 * step indices against.
 */
namespace ColorGarden.Tutorial.Data
{
    public class TutorialStep
    {
        public TutorialStepType Type;
        public int Index;
    }
    
    public class TutorialStepId
    {
        public const int BUILDER_CHOOSE_BLOCK = 0;
        public const int BUILDER_PAINT_FIRST_EXPERIENCE = 1;
        public const int BUILDER_RECURSIVE_PAINT_TWO_TILELAYERS = 2;
        public const int BUILDER_RECURSIVE_PAINT_LAST_TILELAYER = 3;
        public const int LOBBY_CHOOSE_TILE = 4;
        /// <summary>
        /// Several names share a value (4 and 5 each have two), so code checking either name
        /// matches the same step index.
        /// </summary>
        public const int SPENT_ENERGY = 4;
        public const int LOBBY_WHAIT_FOR_COMPLETE_SECOND_TILE = 5;
        public const int LOBBY_RECURSIVE_PAINT_LAST_TILELAYER = 5;
        public const int LOBBY_GALLERY_USING = 6;
        public const int LOBBY_GO_TO_TILE_FROM_GALLERY = 7;
        public const int LOBBY_WAITING_FOR_USER_FINISH_ALL_TILES = 8;
        public const int LOBBY_NAVIGATE_TO_MAPS_OVERVIEW = 9;
        public const int LOBBY_CHOOSE_MAP_ON_OVERVIEW = 10;
    }
}
