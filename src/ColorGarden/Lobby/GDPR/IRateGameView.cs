using System;

namespace ColorGarden.Lobby.GDPR
{
    /// <summary>
    /// The rate-us offer; it reports its opening, closing and button taps so its owner can play the
    /// sounds.
    /// </summary>
    public interface IRateGameView
    {
        event Action PopupOpened;
        event Action PopupClosed;
        event Action ButtonClicked;

        /// <summary>
        /// True shows the offer, false hides it.
        /// </summary>
        void TriggerRating(bool show);
    }
}
