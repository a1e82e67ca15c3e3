/*
 * Controller that shows the gallery button while it runs and turns its clicks into a bubbling
 * ShowGalleryEvent. The ControllerBase hooks work in pairs: OnStart activates the view and OnStop
 * hides it, while AddEventHandlers and RemoveEventHandlers subscribe and unsubscribe the single
 * click handler.
 */
using ColorGarden.Lobby.Event;
using Infra.AudioManager;
using Infra.Controllers.Core;

public class GalleryButtonController : ControllerBase
{
    private readonly IGalleryButton _galleryButton;
    private readonly IViewAudioManager _viewAudioManager;
    
    public GalleryButtonController(IGalleryButton galleryButton, IViewAudioManager viewAudioManager, ControllerFactory controllerFactory) 
        : base(controllerFactory)
    {
        _galleryButton = galleryButton;
        _viewAudioManager = viewAudioManager;
    }

    protected override void OnStart()
    {
        _galleryButton.SetActive(true);
    }
    
    protected override void OnStop()
    {
        _galleryButton.SetActive(false);
    }

    protected override void AddEventHandlers()
    {
        _galleryButton.Clicked += GalleryButtonOnClicked;
    }

    protected override void RemoveEventHandlers()
    {
        _galleryButton.Clicked -= GalleryButtonOnClicked;
    }

    private void GalleryButtonOnClicked()
    {
        // The audio manager may be null, in which case the click makes no sound but is still
        // dispatched.
        _viewAudioManager?.PlaySound("ButtonClicked");
        // Dispatched as a bubbling event with the flag set to true, leaving the gallery display to
        // whatever handles it.
        DispatchBubblingEvent(new ShowGalleryEvent(true));
    }
}
