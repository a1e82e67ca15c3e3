/*
 * Shows the world navigation bar while running and hides it when stopped. Each navigation button
 * click becomes a bubbling SelectMapEvent carrying this controller's gallery flag and the clicked
 * sign. MapNavigatorController handles that event by starting a new tile controller for the
 * direction.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.Controllers.Core;
using ColorGarden.Lobby.Event;

namespace ColorGarden.Lobby.Controllers
{
    public class MapSelectorController : ControllerBase
    {
        #region Inject
        private readonly IWorldNavigationBarView _worldNavigationBar;
        #endregion

        private bool _isGallery;

        public MapSelectorController(IWorldNavigationBarView worldNavigationBar, ControllerFactory controllerFactory) : base(
            controllerFactory)
        {
            _worldNavigationBar = worldNavigationBar;
        }

        protected override void SetArg(object arg)
        {
            // The argument must be a boxed bool. Null or any other type throws on this cast.
            _isGallery = (bool)arg;
        }

        protected override void OnStart()
        {
            // The gallery flag is passed to the bar before it is activated.
            _worldNavigationBar.IsGallery = _isGallery;
            _worldNavigationBar.SetActive(true);
        }

        protected override void OnStop()
        {
            _worldNavigationBar.SetActive(false);
        }

        protected override void AddEventHandlers()
        {
            _worldNavigationBar.NavigationButtonClicked += WorldNavigationBarOnNavigationButtonClicked;
        }

        protected override void RemoveEventHandlers()
        {
            _worldNavigationBar.NavigationButtonClicked -= WorldNavigationBarOnNavigationButtonClicked;
        }

        private void WorldNavigationBarOnNavigationButtonClicked(NavigationButtonSign navigationButtonSign)
        {
            DispatchBubblingEvent(new SelectMapEvent(_isGallery, navigationButtonSign));
        }
    }
}
