/*
 * Shows the current map's tiles as a grid of preview buttons. UpdateGallery reads the map and its
 * name from the injected game model, stops any fill in progress, and destroys the old previews. It
 * then starts a coroutine that sorts the tiles and instantiates one TilePreview per step. Each
 * preview's clicks come back here: normal tiles ask the top panel to go to the tile, and locked
 * VIP tiles raise VipPopupShown. _allTiles holds the previews made so far, for GetButtonOf.
 */
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using ColorGarden;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GalleryUI : MonoSingleton<GalleryUI>, IGalleryView, IVipPopupEvent
{
    /// <summary>
    /// Per-tile sort input; MapId and Coords are used to fetch the saved TileState.
    /// </summary>
    private class TileCompareKey
    {
        public TileMapData Data;
        public Vector2Int Coords;
        public string MapId;
    }

    private class TileComparer : IComparer<TileCompareKey>
    {
        /// <summary>
        /// More earned stars come first, then lower Order first; only the sign of the result
        /// counts, so −2 and 2 act like −1 and 1. Example: 3 stars against 1 puts t1 first, and
        /// equal stars with Order 2 against 5 also puts t1 first. Tile state is fetched again on
        /// every comparison.
        /// </summary>
        public int Compare(TileCompareKey t1, TileCompareKey t2)
        {
            TileState t1State = GameLogic.instance.GameModel.GetTileState(t1.MapId, t1.Coords);
            TileState t2State = GameLogic.instance.GameModel.GetTileState(t2.MapId, t2.Coords);

            if (t1State.EarnedStars > t2State.EarnedStars)
            {
                return -2;
            }

            if (t1State.EarnedStars < t2State.EarnedStars)
            {
                return 2;
            }

            if (t1.Data.Order > t2.Data.Order)
            {
                return 1;
            }

            if (t1.Data.Order < t2.Data.Order)
            {
                return -1;
            }

            return 0;
        }
    }

    /// <summary>
    /// Real-time seconds between two previews, so a grid of 20 tiles takes about 0.6 s to fill.
    /// </summary>
    private const float TimeBetweenTileCreation = 0.03f;

    [Header("Ref. to objects:")]
    [SerializeField] private GameObject _panel;
    [SerializeField] private GameObject _fade;
    [SerializeField] private Transform _gridContainer;
    [SerializeField] private TextMeshProUGUI _title;
    [Header("Buttons:")]
    [SerializeField] private Button _closeButton;
    [Header("Assets for configuration:")]
    [SerializeField] private TilePreview _levelButtonPrefab;

    [Inject] private IUserModel _userModel;
    [Inject] private IGameModel _gameModel;

    /// <summary>
    /// Filled in sorted creation order and emptied by ClearGrid.
    /// </summary>
    private List<TilePreview> _allTiles;

    public event Action<string> VipPopupShown;
    public event Action Closed;

    public RectTransform GetButtonOf(Vector2Int coords)
    {
        // Null if no tile has these coords; tiles still being created one per step are not yet in
        // the list.
        return _allTiles.FirstOrDefault(b => b.Coords == coords)?.transform as RectTransform;
    }

    public void UpdateGallery()
    {
        // Stops a fill that is still running, so it cannot keep adding previews to the new grid.
        StopAllCoroutines();
        MapData mapData = _gameModel.CurrentMapData;
        string mapName = _gameModel.CurrentMapDescription.name;
        SetTitle(mapName);
        ClearGrid();
        FillGrid(mapData);
    }

    private void SetTitle(string text)
    {
        _title.text = text;
    }

    public void SetActive(bool value)
    {
        _panel.gameObject.SetActive(value);
    }

    public void SetActiveFade(bool isActive)
    {
        _fade.SetActive(isActive);
    }

    protected override void Awake()
    {
        base.Awake();
        Initiallize();
        AddEventHandlersToButtons();
    }

    protected override void InternalInit()
    {

    }

    protected override void InternalOnDestroy()
    {

    }

    private void Initiallize()
    {
        _allTiles = new List<TilePreview>();
    }

    private void AddEventHandlersToButtons()
    {
        _closeButton.onClick.AddListener(OnCloseButtonClick);
    }

    private void ClearGrid()
    {
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // fixed while this loops.
        for (int i = 0; i < _gridContainer.childCount; i++)
        {
            Destroy(_gridContainer.GetChild(i).gameObject);
        }
        _allTiles.Clear();
    }

    private void FillGrid(MapData mapData)
    {
        if (mapData == null)
        {
            // With no map the grid stays empty after ClearGrid.
            Debug.LogError(string.Format("Could fill {0}'s grid container: {1} is {2}", nameof(GalleryUI), nameof(mapData), null));
            return;
        }
        StopAllCoroutines();
        StartCoroutine(FillGridRoutineWithWaitBeforeTileCreation());

        IEnumerator FillGridRoutineWithWaitBeforeTileCreation()
        {
            List<TileCompareKey> data = GetCoords(mapData._tiles).Select(c => new TileCompareKey() {Coords = c, Data = mapData._tiles[c.x, c.y], MapId = mapData.Name}).ToList();
            // List.Sort is not stable, so tiles that tie on both stars and Order may come in any
            // order.
            data.Sort(new TileComparer());
            
            foreach (TileCompareKey t in data)
            {
                TileMapData tileData = mapData._tiles[t.Coords.x, t.Coords.y];

                TilePreview tilePreview = CreateTile(tileData, t.Coords, mapData.Name);
                _allTiles.Add(tilePreview);

                // A real-time wait, so the fill keeps the same pace even when the time scale is 0.
                yield return new WaitForSecondsRealtime(TimeBetweenTileCreation);
            }
        }
    }

    private TilePreview CreateTile(TileMapData tileData, Vector2Int tileCoords, string mapName)
    {
        TileState tileState = GameLogic.instance.GameModel.GetTileState(mapName, tileCoords);
        // A VIP tile shows its lock only to users without the subscription.
        bool isVipTile = tileData.IsVIP && !_userModel.IsVIPSubscribed;
        TilePreview tilePreview = Instantiate(_levelButtonPrefab, _gridContainer);
        // The icon comes from the shared tile image cache, not from TileMapDrawer.
        RenderTexture cachedTextureOfTile = TileImageProvider.instance.GetTileImage(mapName, tileCoords);
        tilePreview.Initialize(cachedTextureOfTile, tileCoords, isVipTile, tileState.IsBoughtByEnergy, tileData.EnergyCost, tileState.EarnedStars);

        tilePreview.Clicked += TilePreviewOnClicked;
        tilePreview.OnVipTileClicked += TilePreviewOnVipTileClicked;

        return tilePreview;
    }
    private IEnumerable<Vector2Int> GetCoords(TileMapData[,] tiles2DArray)
    {
        // x outer, y inner: a 2 × 2 array yields (0,0), (0,1), (1,0), (1,1), covering every cell.
        for (int x = 0; x < tiles2DArray.GetLength(0); x++)
        {
            for (int y = 0; y < tiles2DArray.GetLength(1); y++)
            {
                yield return new Vector2Int(x, y);
            }
        }
    }

    private void TilePreviewOnVipTileClicked(string triggerName)
    {
        VipPopupShown?.Invoke(triggerName);
    }

    private void TilePreviewOnClicked(Vector2Int coords)
    {
        TopPanelView.instance.TryGoToTile(coords, false);
    }

    private void OnCloseButtonClick()
    {
        Closed?.Invoke();
    }
}
