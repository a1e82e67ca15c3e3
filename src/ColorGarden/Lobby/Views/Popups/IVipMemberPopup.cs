namespace ColorGarden.Lobby.Views.Popups
{
    /// <summary>
    /// Popup shown once a VIP subscription is bought: submit starts colouring, close dismisses it.
    /// </summary>
    public interface IVipMemberPopup : IPopup
    {
    }
}
