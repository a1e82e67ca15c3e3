/*
 * One gallery button for a tile. Initialize sets the coordinates, icon, VIP lock, bought or
 * unbought visuals, energy price and star pips. OnClick then reports either a VIP click with a
 * fixed analytics trigger name or a plain click with the coordinates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TilePreview : MonoBehaviour
{
    private const string EnergyPriceFormat = "x{0}";
    private const string VipTileAnalyticTriggerName = "Pressed premium level";
    private const int MAX_PROGRESS_POINTS_COUNT = 3;
    
    [Header("Progress:")]
    [SerializeField] private Image[] _progressObjects;
    [Header("Button:")]
    [SerializeField] private Button _button;
    [SerializeField] private Image _buttonBackground;
    [Header("Icon:")]
    [SerializeField]
    private RawImage _icon;
    [SerializeField] private Image _shadow;
    [Header("Acquired:")]
    [SerializeField] private GameObject _acquiredGameObject;
    [SerializeField] private GameObject _notAcquiredGameObject;
    [SerializeField] private TextMeshProUGUI _priceLabel;
    [Header("Vip:")]
    [SerializeField] private GameObject _lock;
    [Header("Assets for configuration:")]
    [SerializeField] private Sprite _lockedTile;
    [SerializeField] private Sprite _unlockedTile;
    [SerializeField] private Sprite _shadowLockedTile;
    [SerializeField] private Sprite _shadowUnlockedTile;
    [SerializeField] private Sprite _progressObjectLocked;
    [SerializeField] private Sprite _progressObjectUnlocked;
    [SerializeField] private Sprite _progressObjectCompleted;

    public event Action<string> OnVipTileClicked; 
    public event Action<Vector2Int> Clicked;

    public Vector2Int Coords { get; private set; }

    private void Awake()
    {
        _button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // Uses activeInHierarchy, so the lock counts only if it and all its parents are active.
        if (_lock.activeInHierarchy)
        {
            OnVipTileClicked?.Invoke(VipTileAnalyticTriggerName);
            return;
        }
        Clicked?.Invoke(Coords);
    }

    public void Initialize(RenderTexture tileIcon, Vector2Int tileCoords, bool isTileForVip, bool isTileAcquired, int priceValue, int progressValue)
    {
        Coords = tileCoords;
        _icon.texture = tileIcon;
        _lock.SetActive(isTileForVip);
        _acquiredGameObject.SetActive(isTileAcquired);
        _notAcquiredGameObject.SetActive(!isTileAcquired);
        _buttonBackground.sprite = isTileAcquired ? _unlockedTile : _lockedTile;
        _shadow.sprite = isTileAcquired ? _shadowUnlockedTile : _shadowLockedTile;

        Sprite progressObjectSprite = isTileAcquired ? _progressObjectUnlocked : _progressObjectLocked;
        // All three pips first get the base sprite, then the first progressValue of them are
        // overwritten as completed; for example, 2 stars on a bought tile gives two completed pips
        // and one unlocked pip.
        SetSpriteToProgressObjects(progressObjectSprite, MAX_PROGRESS_POINTS_COUNT);
        // When the tile is bought, the label keeps the text it already had.
        _priceLabel.text = isTileAcquired ? _priceLabel.text : string.Format(EnergyPriceFormat, priceValue);
        SetSpriteToProgressObjects(_progressObjectCompleted, progressValue);
    }

    private void SetSpriteToProgressObjects(Sprite sprite, int amount)
    {
        // Zero leaves the pips unchanged; negatives clamp to 1 and anything above 3 clamps to 3,
        // so _progressObjects needs at least three entries.
        if (amount == 0)
            return;

        amount = Mathf.Clamp(amount, 1, MAX_PROGRESS_POINTS_COUNT);
        
        for (int i = 0; i < amount; i++)
        {
            _progressObjects[i].sprite = sprite;
        }
    }
}
