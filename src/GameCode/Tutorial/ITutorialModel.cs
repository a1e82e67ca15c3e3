/*
 * Tracks tutorial progress as a last completed step index, with next-step lookup by
 * TutorialStepType.
 */
using ColorGarden.Tutorial.Data;

namespace GameCode.Tutorial
{
    public interface ITutorialModel
    {
        int LastCompletedStepIndex { get; set; }
        TutorialStep GetNextStepByType(TutorialStepType type);
        void CompleteStep();
        void RecoveryStep(int value);
    }
}
