/*
 * Offers the player a one-time reward for sharing a picture of the current tile. HandleEvent
 * watches TileLayoutChangedEvent and reveals the share button once, after the layout grows past
 * one row and no tutorial is running. ShowShare sets the offered reward. A click saves a photo,
 * opens the native share sheet, credits the coins, and stores DidShare on the level state so later
 * showings offer nothing. _isShown keeps the button visible across restarts, and OnStop hides it.
 */
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using Infra.Controllers.Core;
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    public class ShareTileController: ControllerBase
    {
	    private readonly IShareTileButton _shareTileButton;
	    private readonly IPhotoshootHelper _photoshootHelper;
	    private readonly IGameManager _gameManager;
	    private readonly ITopPanelView _topPanelView;
	    private readonly IGameLogicView _gameLogicView;
	    private readonly IGameModel _gameModel;
	    private readonly GameResourcesConfig _gameResourcesConfig;

	    private const string ShareTitle = "Share your garden";
	    
	    private const string ShareText = "Color Garden - Build by number";

	    /// <summary>
	    /// Set once and never cleared here, so the button appears at most once per controller and
	    /// OnStart can restore it.
	    /// </summary>
	    private bool _isShown;
	    /// <summary>
	    /// Reward the next click pays; zeroed after each payout so repeat clicks add nothing.
	    /// </summary>
	    private long _shareCoins;

	    public ShareTileController(
		    ControllerFactory controllerFactory, 
		    IShareTileButton shareTileButton,
		    IPhotoshootHelper photoshootHelper,
		    IGameManager gameManager,
		    IGameModel gameModel,
		    ITopPanelView topPanelView,
		    IGameLogicView gameLogicView,
		    GameResourcesConfig gameResourcesConfig) : base(controllerFactory)
	    {
		    _shareTileButton = shareTileButton;
		    _photoshootHelper = photoshootHelper;
		    _gameManager = gameManager;
		    _topPanelView = topPanelView;
		    _gameLogicView = gameLogicView;
		    _gameModel = gameModel;
		    _gameResourcesConfig = gameResourcesConfig;
	    }

	    protected override void OnStart()
	    {
		    // Re-shows the button when the controller restarts after it was already revealed.
		    if(_isShown)
			    ShowShare();
	    }

	    protected override void AddEventHandlers()
	    {
		    base.AddEventHandlers();
		    // Subscribes after the base handlers; RemoveEventHandlers undoes this in the reverse
		    // order.
		    _shareTileButton.Clicked += ShareTileButtonOnClicked;
	    }

	    protected override void RemoveEventHandlers()
	    {
		    _shareTileButton.Clicked -= ShareTileButtonOnClicked;
		    base.RemoveEventHandlers();
	    }

	    protected override bool HandleEvent(object e)
	    {
		    if (e is TileLayoutChangedEvent layoutChangedEvent)
		    {
			    // Height 1 means a single row, so the button first appears when a second row
			    // exists; it stays hidden while the tutorial is active.
			    if (!_isShown && layoutChangedEvent.LayoutHeight > 1 && !_gameModel.UserProgression.TutorialActive)
			    {
				    _isShown = true;
				    ShowShare();
			    }
			    // Returns false for this event as for all others.
			    return false;
		    }

		    return false;
	    }

	    protected override void OnStop()
	    {
		    _shareTileButton.SetActive(false);
		    base.OnStop();
	    }

	    private void ShowShare()
	    {
		    // A level already shared offers 0; otherwise the configured prize, e.g. 50 coins.
		    _shareCoins = _gameLogicView.GameModel.CurrentLevelState.DidShare ? 0 : _gameResourcesConfig.SharePrizeAmount;
		    _shareTileButton.ShareReward = _shareCoins;
		    // Assigns the reward before animating the button in, so the shown amount is current.
		    _shareTileButton.SetActiveAnimated(true);
	    }

	    private void ShareTileButtonOnClicked()
	    {
		    // Disables the button for the rest of the handler and enables it again at the end.
		    _shareTileButton.IsInteractable = false;
		    // The saved photo's path is attached to the share request.
		    var path = _photoshootHelper.SavePhotoForSharing();
		    new NativeShare().SetSubject(Application.productName).SetTitle(ShareTitle).SetText(ShareText).AddFile(path).Share();
		    Debug.Log("Sharing");
		    // Coins are credited right after Share() is called. For example 100 owned plus a 50
		    // reward gives 150, which the top panel then shows.
		    PaidCoins paidCoins = _gameManager.GetPaidCoins();
		    paidCoins.Amount += _shareCoins;
		    _topPanelView.UpdateCoinsAmount(paidCoins.Amount);
		    _shareCoins = 0;
		    _shareTileButton.ShareReward = 0;

		    // Persisting DidShare makes ShowShare offer 0 for this level next time.
		    _gameLogicView.GameModel.CurrentLevelState.DidShare = true;
		    _gameModel.SaveTile(_gameLogicView.GameModel.CurrentLevelState);
		    _shareTileButton.IsInteractable = true;
	    }

    }
}
