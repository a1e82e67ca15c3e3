/*
 * Registers the game scene's controllers, popup controllers and video reward types in the scene
 * container, in three groups called from InstallBindings. Almost every binding is transient, so
 * each resolution produces a fresh object; the audio manager is the one exception.
 */
using ColorGarden.BottomPanel;
using ColorGarden.TileBuilder;
using ColorGarden.Lobby.Controllers;
using ColorGarden.Tutorial;
using ColorGarden.Controllers;
using ColorGarden.VideoReward;
using Infra.AtoB;
using Infra.Controllers.Core;
using Infra.AudioManager;
using Zenject;

namespace ColorGarden.Installers
{
    public class GameSceneContextInstaller : MonoInstaller<GameSceneContextInstaller>
    {
        public override void InstallBindings()
        {
            RegisterControllers();

            RegisterPopupControllers();

            RegisterVideoReward();
        }

        private void RegisterControllers()
        {
            Container.Bind<LobbyController>().AsTransient();
            Container.Bind<TutorialLobbyController>().AsTransient();


            Container.Bind<TileBuilderController>().AsTransient();
            Container.Bind<TutorialTileBuilderController>().AsTransient();

            Container.Bind<TopPanelController>().AsTransient();
            // BottomPanelController needs IViewAudioManager, which is satisfied by the singleton
            // audio manager bound below.
            Container.Bind<BottomPanelController>().AsTransient();
            Container.Bind<GalleryNavigatorController>().AsTransient();

            Container.Bind<MapNavigatorController>().AsTransient();
            Container.Bind<MapSelectorController>().AsTransient();
            Container.Bind<MapTilesController>().AsTransient();

            Container.Bind<GalleryMapController>().AsTransient();
            Container.Bind<BlockSelectorController>().AsTransient();
            Container.Bind<TileController>().AsTransient();
            Container.Bind<PaymentPageController>().AsTransient();
            Container.Bind<TopPanelBlockBoxController>().AsTransient();
            Container.Bind<TopPanelCoinsController>().AsTransient();
            Container.Bind<VipController>().AsTransient();

            Container.Bind<CollectHarvestingPopupController>().AsTransient();

            Container.Bind<DebugPanelController>().AsTransient();
            Container.Bind<ShareTileController>().AsTransient();
            Container.Bind<SaveDataController>().AsTransient();
            Container.Bind<AtoBController>().AsTransient();

            // SettingsPopupController here, PaymentPageController above and VipPopupController in
            // RegisterPopupControllers are the types BottomPanelController creates from its
            // buttons.
            Container.Bind<SettingsPopupController>().AsTransient();
            Container.Bind<GalleryButtonController>().AsTransient();

            Container.Bind<AudioInitializeController>().AsTransient();
            // AsSingle with both interfaces yields one shared AudioManager, so the mute flags
            // AudioInitializeController writes through IAudioManager reach the same object the
            // bottom panel hands to its view as IViewAudioManager. A transient binding would split
            // these into separate instances.
            Container.Bind<IAudioManager, IViewAudioManager>().To<Infra.AudioManager.AudioManager>().AsSingle();
            
            Container.Bind<MapsOverviewScreenController>().AsTransient();
                
        }

        private void RegisterPopupControllers()
        {
            // Popup controllers are transient, so each resolution starts from a new object with no
            // leftover state from an earlier popup.
            Container.Bind<SpentEnergyForColorTilePopupController>().AsTransient();
            Container.Bind<OutOfEnergyPopupController>().AsTransient();
            Container.Bind<OutOfCoinsPopupController>().AsTransient();
            Container.Bind<CheatPopupController>().AsTransient();
            Container.Bind<VipPopupController>().AsTransient();
            Container.Bind<CollectCoinsFromRVPopupController>().AsTransient();
            Container.Bind<CollectEnergyFromRVPopupController>().AsTransient();
            Container.Bind<VipMemberPopupController>().AsTransient();
        }

        private void RegisterVideoReward()
        {
            // Video rewards and AdRewardShowController are transient like the controllers, so no
            // reward state carries over between resolutions.
            Container.Bind<InterstitialVideoReward>().AsTransient();
            Container.Bind<EnergyVideoReward>().AsTransient();
            Container.Bind<CoinsVideoReward>().AsTransient();
            Container.Bind<AdRewardShowController>().AsTransient();
        }
    }
}
