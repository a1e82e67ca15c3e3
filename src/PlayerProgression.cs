using Assets.Core.HyperEngine.Scripts.Meta;
using MideRel.Utils;
using UnityEngine;

/// <summary>
/// The player's progress in use, kept in PlayerPrefs as JSON so it survives a restart. The first
/// read loads it, or starts a new one when nothing was saved.
/// </summary>
public static class PlayerProgression
{
    private const string PlayerProgressKey = "PlayerProgress";

    private static PlayerProgressData _playerProgress;
    private static bool _firstLaunch;

    /// <summary>
    /// True when nothing had been saved yet; the load flow clears it once the new player is set up.
    /// </summary>
    public static bool FirstLaunch
    {
        get
        {
            GetPlayerProgress();
            return _firstLaunch;
        }
        set => _firstLaunch = value;
    }

    public static PlayerProgressData GetPlayerProgress()
    {
        if (_playerProgress == null)
        {
            string json = PlayerPrefs.GetString(PlayerProgressKey);
            _firstLaunch = string.IsNullOrEmpty(json);
            _playerProgress = _firstLaunch ? new PlayerProgressData() : JsonUtil.Deserialize<PlayerProgressData>(json);
        }

        return _playerProgress;
    }

    /// <summary>
    /// Puts the given progress in use and saves it. Null drops the copy in memory, so the next read
    /// loads what was saved.
    /// </summary>
    public static void SetPlayerProgressData(PlayerProgressData data)
    {
        _playerProgress = data;
        SavePlayerProgress();
    }

    public static void SavePlayerProgress()
    {
        if (_playerProgress == null)
        {
            return;
        }

        PlayerPrefs.SetString(PlayerProgressKey, JsonUtil.Serialize(_playerProgress));
        PlayerPrefs.Save();
    }
}
