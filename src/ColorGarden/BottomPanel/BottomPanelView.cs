/*
 * Bottom-bar view for Unity that exposes four activated buttons through interfaces and plays a
 * click sound through an injected audio manager whenever one is clicked. It can be shown or hidden
 * either instantly or through animator triggers. The maps button's transform and a simulated click
 * on it serve tutorial flows.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AudioManager;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.BottomPanel
{
	public class BottomPanelView : MonoBehaviour, IBottomPanelView, IAnimatedView, IView, IViewAudioRequester, IBottomPanelTutorial
	{
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private ActivatedButton _vipButton;
		[SerializeField]
		private ActivatedButton _storeButton;
		[SerializeField]
		private ActivatedButton _mapsButton;
		[SerializeField]
		private ActivatedButton _settingsButton;
		public RectTransform _mapsOverviewButtonTransform;
		public IActivatedButton VipButton
		{
			get
			{
				return this._vipButton;
			}
		}
		public IActivatedButton StoreButton
		{
			get
			{
				return this._storeButton;
			}
		}
		public IActivatedButton MapsButton
		{
			get
			{
				return this._mapsButton;
			}
		}
		public IActivatedButton SettingsButton
		{
			get
			{
				return this._settingsButton;
			}
		}
		/// <summary>
		/// Must be assigned before any button is clicked, since the Awake handlers read it only
		/// when a click happens.
		/// </summary>
		public IViewAudioManager ViewAudioManager { private get; set; }
		public RectTransform MapsOverviewButtonTransform
		{
			get
			{
				// Falls back to the maps button's RectTransform when nothing is assigned, and
				// stores it in the field so later reads skip GetComponent.
				return this._mapsOverviewButtonTransform = (this._mapsOverviewButtonTransform == null ? this._mapsButton.GetComponent<RectTransform>() : this._mapsOverviewButtonTransform);
			}
		}
		public void MapsOverviewButtonSimulateClick()
		{
			this._mapsButton.Click();
		}
		public void SetActive(bool isActive)
		{
			base.gameObject.SetActive(isActive);
		}
		public void SetActiveAnimated(bool isActive)
		{
			// The Animator controller must define trigger parameters named exactly "Show" and
			// "Hide".
			this._animator.SetTrigger(isActive ? "Show" : "Hide");
		}
		private void Awake()
		{
			// Subscribed in Awake so the sound handlers exist before any click arrives.
			this._vipButton.Clicked += delegate
			{
				ViewAudioManager.PlaySound("ButtonClicked", "", PlayType.Random, false);
			};
			this._storeButton.Clicked += delegate
			{
				ViewAudioManager.PlaySound("ButtonClicked", "", PlayType.Random, false);
			};
			this._mapsButton.Clicked += delegate
			{
				ViewAudioManager.PlaySound("ButtonClicked", "", PlayType.Random, false);
			};
			this._settingsButton.Clicked += delegate
			{
				ViewAudioManager.PlaySound("ButtonClicked", "", PlayType.Random, false);
			};
		}
	}
}
