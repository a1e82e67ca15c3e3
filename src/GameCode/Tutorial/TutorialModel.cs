using System;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden.Tutorial.Data;
using Game.Scripts.Model;

namespace GameCode.Tutorial
{
    /// <summary>
    /// Tutorial progress kept in the player's data. TutorialStep counts the completed steps, so it
    /// is also the index of the step that runs next (a new player's -1 counts as none completed).
    /// Completing the last step ends the tutorial: TutorialActive turns false.
    /// </summary>
    public class TutorialModel : ITutorialModel
    {
        private const int LastStepIndex = TutorialStepId.LOBBY_CHOOSE_MAP_ON_OVERVIEW;

        private readonly IGameModel _gameModel;

        public TutorialModel(IGameModel gameModel)
        {
            _gameModel = gameModel;
        }

        private PlayerProgressData Data => _gameModel.UserProgression;

        public int LastCompletedStepIndex
        {
            get => Math.Max(Data.TutorialStep, 0);
            set => Data.TutorialStep = value;
        }

        /// <summary>
        /// Steps 0 to 3 run in the tile builder and the rest in the lobby; null when the step due
        /// is of the other type or the tutorial is over.
        /// </summary>
        public TutorialStep GetNextStepByType(TutorialStepType type)
        {
            int index = LastCompletedStepIndex;
            if (!Data.TutorialActive || index > LastStepIndex)
            {
                return null;
            }

            var stepType = index < TutorialStepId.LOBBY_CHOOSE_TILE ? TutorialStepType.TileBuilder : TutorialStepType.Lobby;
            return stepType == type ? new TutorialStep { Type = stepType, Index = index } : null;
        }

        public void CompleteStep()
        {
            LastCompletedStepIndex++;
            if (LastCompletedStepIndex > LastStepIndex)
            {
                Data.TutorialActive = false;
            }
        }

        public void RecoveryStep(int value)
        {
            LastCompletedStepIndex = value;
        }
    }
}
