/*
 * Terms popup view with settable terms and privacy links, show or hide, and an OnApproved event.
 */
using System;

namespace ColorGarden.Load.View
{
    public interface ITermsPopup
    {
        string TermOfUseLink { get; set; }
        string PrivacyPolicyLink { get; set; }
        
        void SetActive(bool value);
        event Action OnApproved;
    }
}
