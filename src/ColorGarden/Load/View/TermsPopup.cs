/*
 * Shows a consent popup: link clicks in the body text open the terms-of-use or privacy-policy URL
 * set on its properties, and pressing agree raises OnApproved and then destroys the popup's
 * object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ColorGarden.Load.View
{
    public class TermsPopup : MonoBehaviour, ITermsPopup
    {
        [SerializeField]
        private GdprPopupText _bodyText;
        
        [SerializeField]
        private Button _agreeButton;
        
        public string PrivacyPolicyLink { get; set; }
        public string TermOfUseLink { get; set; }
        public event Action OnApproved;
        
        
        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
        
        private void Start()
        {
            _agreeButton.onClick.AddListener(OnAgree);
            _bodyText.LinkClicked += BodyTextOnLinkClicked;
        }

        private void BodyTextOnLinkClicked(GdprLinkType linkType)
        {
            // The link properties are read only at click time, so they can be set any time before
            // a click; any other link type opens nothing.
            switch (linkType)
            {
                case GdprLinkType.TermOfUse:
                    Application.OpenURL(TermOfUseLink);
                    break;
                case GdprLinkType.PrivacyPolicy:
                    Application.OpenURL(PrivacyPolicyLink);
                    break;
            }
        }

        private void OnAgree()
        {
            // Subscribers run before Destroy is called, so the popup still exists while their
            // handlers run.
            OnApproved?.Invoke();
            Destroy(gameObject);
        }
    }
}
