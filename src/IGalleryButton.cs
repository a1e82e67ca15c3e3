/*
 * Gallery button view exposing its RectTransform, a Clicked event and a simulated click.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;

public interface IGalleryButton : IView
{
    event Action Clicked;

    RectTransform RectTransform { get; }

    void SimulateClick();
}
