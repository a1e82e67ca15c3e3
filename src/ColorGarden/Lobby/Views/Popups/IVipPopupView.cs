/*
 * VIP popup view declaring its own Closed event instead of deriving from IPopup, plus a gradient
 * colour and terms and privacy URLs.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IVipPopupView : IView, Infra.AudioManager.IViewAudioRequester
    {
        event Action Closed;
        Color Gradient { get; }
        void SetTermsUrl(string termsUrl);
        void SetPrivacyPolicyUrl(string privacyPolicyUrl);
    }
}
