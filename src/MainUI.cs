using UnityEngine;

/// <summary>
/// The scene's main canvas; holds the tutorial blocker that covers the rest of the UI.
/// </summary>
public class MainUI : MonoSingleton<MainUI>
{
    [SerializeField] private TutorialBlocker _tutorialBlocker;

    public TutorialBlocker TutorialBlocker => _tutorialBlocker;

    protected override void InternalInit()
    {
    }

    protected override void InternalOnDestroy()
    {
    }
}
