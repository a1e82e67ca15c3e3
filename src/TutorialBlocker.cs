using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Covers the UI during the tutorial: all of it, only the top bar, or all but one target. A
/// target given a callback is covered by a hole button that runs the callback in its place;
/// without one the target itself takes the tap.
/// </summary>
public class TutorialBlocker : MonoBehaviour
{
    [SerializeField] private GameObject _screenBlocker;
    [SerializeField] private GameObject _topBarBlocker;
    [SerializeField] private Button _hole;
    [SerializeField] private TutorialTipHand _tutorialHand;

    private Action _targetClicked;

    public TutorialTipHand TutorialHand => _tutorialHand;

    private void Awake()
    {
        _hole.onClick.AddListener(OnHoleClicked);
    }

    public void SetBlockerOn()
    {
        BlockEverything();
    }

    public void SetBlockerOff()
    {
        Block(false, false);
        _tutorialHand.SetTipActive(false);
        gameObject.SetActive(false);
    }

    public void BlockEverything()
    {
        Block(true, false);
    }

    public void BlockTopBar()
    {
        Block(false, true);
    }

    public void BlockAllElse(RectTransform target, Action targetClicked = null)
    {
        Block(true, false);
        _targetClicked = targetClicked;

        var hole = (RectTransform) _hole.transform;
        hole.position = target.position;
        hole.sizeDelta = target.sizeDelta;
        _hole.interactable = targetClicked != null;
        _hole.gameObject.SetActive(true);
    }

    private void Block(bool screen, bool topBar)
    {
        gameObject.SetActive(true);
        _screenBlocker.SetActive(screen);
        _topBarBlocker.SetActive(topBar);
        _hole.gameObject.SetActive(false);
        _targetClicked = null;
    }

    /// <summary>
    /// The hole closes before its callback runs, so the callback can open the next one.
    /// </summary>
    private void OnHoleClicked()
    {
        Action targetClicked = _targetClicked;
        _targetClicked = null;
        _hole.gameObject.SetActive(false);
        targetClicked?.Invoke();
    }
}
