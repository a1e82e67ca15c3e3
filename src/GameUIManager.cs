/*
 * Coordinates screen-level UI around the game. It holds the current ScreenStates and raises
 * GameSceneChanged on each SetState, tweens the bottom gradient's material colour, plays the
 * level-completed stroke and purchase notices, and toggles the back buttons. Start subscribes to
 * GameLogic, so finished decorations play the celebration and each loaded map refreshes the
 * injected gallery view. ShowLevelCompleteAnimation wraps the celebration coroutine in a Task that
 * ends when the coroutine finishes or when its token is cancelled.
 */
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using Assets.Scripts.UI;
using ColorGarden;
using ColorGarden.BottomPanel;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Image = UnityEngine.UI.Image;

public class GameUIManager : MonoSingleton<GameUIManager>, IGameUIManager
{
    #region Configurations

    [Header("Configurations")]
    [SerializeField] private float _levelCelebrationDuration = 2.3f;

    #endregion

    [Inject] private IBottomPanelView _bottomPanelView;
    [Inject] private IWorldNavigationBarView _worldNavigationBar;
    [Inject] private IGalleryView _levelsGrid;

    public ScreenStates CurrentState { get; private set; }

    #region Friends

    [Header("Friends")] 
    
    [SerializeField] private Button[] _backButtons;
    
    [SerializeField] private GameObject _levelCompletedStroke;

    [SerializeField] private UIAppearance _purchaseCompletedAppearance;
    [SerializeField] private UIAppearance _purchaseFailedAppearance;
    
    [SerializeField] private Image _gradientBackground;
    [SerializeField] private Color _gradientNormal;
    [SerializeField] private Color _gradientlevelCompleted;
    [Inject] private IUserModel _userModel;

    #endregion
   
    public event Action<ScreenStates> GameSceneChanged;
    public event Action<ScreenStates> BackButtonClicked;
    public event Action<int> StarArrived;
    
    private ScreenStates _prevState;

    /// <summary>
    /// Write-only; forwards to the navigation bar's notify indicator.
    /// </summary>
    public bool IsNextWorldAvailable
    {
        set
        {
            _worldNavigationBar.IsVisibleNotifyIndicator = value;
        }
    }

    private void Start()
    {
        GameLogic.instance.DecorationsCompleted += OnDecorationsCompleted;
        
        GameLogic.instance.GameModel.OnMapDataIsLoaded += OnMapDataIsLoaded;
        SetGradientBottomColor(_gradientNormal);

        if (PlayerProgression.FirstLaunch)
            _prevState = ScreenStates.Game;
        
        _prevState = ScreenStates.World;
        // Loads the saved star total into the top panel.
        updateAllStars();
    }

    private void OnMapDataIsLoaded(MapDescription map)
    {
        _levelsGrid.UpdateGallery();
    }


    public void SetGradientBottomColor(Color color)
    {
        // Starts from the colour currently on the material, so an interrupted fade continues from
        // where it stopped.
        Color currentColor = _gradientBackground.material.GetColor("_ColorDark");
        // Cancels every LeanTween on this gameObject, including a fade still running, so two fades
        // never write the colour at once.
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, 0f, 1f, 1f)
                 .setEaseInOutCubic()
                 .setOnUpdate((val) =>
                 {
                     _gradientBackground.material.SetColor("_ColorDark", Color.Lerp(currentColor, color, val));
                 });

    }
    public void ExitGame()
    {
        _levelCompletedStroke.SetActive(false);
    }

    public void NotifyPurchase(bool success)
    {
        StartCoroutine(PurchaseNotification(success));
    }

    private IEnumerator PurchaseNotification(bool success)
    {
        // The notice stays 1.6 s, then gets 1 s to hide before its object is turned off; both
        // waits use real time.
        UIAppearance appearance = success 
            ? _purchaseCompletedAppearance 
            : _purchaseFailedAppearance;
        appearance.gameObject.SetActive(true);
        appearance.Show(true);

        yield return new WaitForSecondsRealtime(1.6f);
        
        appearance.Show(false);

        yield return new WaitForSecondsRealtime(1f);
        
        appearance.gameObject.SetActive(false);

    }

    public void SetState(ScreenStates state)
    {
        // Records the state being left, even when the new state is the same.
        _prevState = CurrentState;
        if (state==ScreenStates.World)
        {
            SetGradientBottomColor(_gradientNormal);
            // Entering World resets the gradient and saves player progress before listeners hear
            // of the change.
            PlayerProgression.SavePlayerProgress();
        }
        CurrentState = state;
        GameSceneChanged.SafeInvoke(state);
    }

    public async Task ShowLevelCompleteAnimation(CancellationToken stopToken)
    {
        TaskCompletionSource<bool> task = new TaskCompletionSource<bool>();
        // Whichever comes first sets the result, and TrySetResult ignores the later one; a token
        // that is already cancelled completes the task at once.
        CancellationTokenRegistration register = stopToken.Register(() => task.TrySetResult(false));
        SetGradientBottomColor(_gradientlevelCompleted);
        StartCoroutine(TransitionToDecorationCelebration(() => task.TrySetResult(true)));

        // Cancelling ends only this wait; the stroke coroutine keeps running.
        await task.Task;
        SetGradientBottomColor(_gradientNormal);
        register.Dispose();
    }

    [ContextMenu("DO")]
    public void Do()
    {
        PlayerProgressData data = PlayerProgression.GetPlayerProgress();
        // Run from the inspector's context menu: moves the last coin accumulation time two hours
        // back, logs it and saves progress.
        data.GameWealth.PaidCoins.LastAccumulationCoinsDate -= TimeSpan.FromHours(2);
        UnityEngine.Debug.LogError(data.GameWealth.PaidCoins.LastAccumulationCoinsDate);
        PlayerProgression.SavePlayerProgress();
    }

    private void OnDecorationsCompleted()
    {
        // Plays without the gradient change that ShowLevelCompleteAnimation makes.
        StartCoroutine(LevelCompletedCelebration());
    }

    public void UpdateTopPanelStars(int count)
    {
        StarArrived?.Invoke(count);
    }
    
    public void updateAllStars()
    {
        TopPanelView.instance.SetStars(PlayerProgression.GetPlayerProgress().StarsCollected);
    }

    private IEnumerator TransitionToDecorationCelebration(Action completeAction = null)
    {
        yield return LevelCompletedCelebration();

        completeAction?.Invoke();
    }

    private IEnumerator LevelCompletedCelebration()
    {
        // Grows from 0.8 to full size in 0.4 s while the hold wait runs, so with the default 2.3 s
        // the stroke is shown about 2.7 s in all, including the 0.3 s shrink inside the final 0.4
        // s wait.
        _levelCompletedStroke.transform.localScale = Vector3.one * 0.8f;
        _levelCompletedStroke.SetActive(true);

        LeanTween.scale(_levelCompletedStroke, Vector3.one, 0.4f).setEaseOutCirc();
        
        yield return new WaitForSeconds(_levelCelebrationDuration);
        
        LeanTween.scale(_levelCompletedStroke, Vector3.one * 0.8f, 0.3f).setEaseInCirc();
        
        yield return new WaitForSeconds(0.4f);
        
        _levelCompletedStroke.SetActive(false);
    }

    protected override void InternalInit()
    {
    }

    protected override void InternalOnDestroy()
    {
    }

    public string WorldNavBarTitel
    {
        get => _worldNavigationBar.WorldTitle;
        set => _worldNavigationBar.WorldTitle = value;
    }

    public void DisableBackButtons()
    {
        foreach (Button b in _backButtons)
            b.interactable = false;
    }
    
    public void EnableBackButtons()
    {
        foreach (Button b in _backButtons)
            b.interactable = true;
    }
}
