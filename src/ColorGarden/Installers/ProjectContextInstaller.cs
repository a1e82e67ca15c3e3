using System.Collections.Generic;
using ApiCommunication.API.Infra;
using ApiCommunication.API.Infra.Conveyor;
using ColorGarden.Communication.Authentication.Login;
using ColorGarden.Initialization.Service;
using ColorGarden.Initialization.Service.Analyticks;
using ColorGarden.Initialization.Service.Analytics.Models;
using ColorGarden.Player;
using Game.Scripts.Game;
using Game.Scripts.Model;
using GameCode.Tutorial;
using Infra.AdVideoReward;
using Infra.Controllers.Core;
using Infra.Core;
using Infra.Notification;
using Infra.Observers;
using JellyCommunication.WebGateway;
using Zenject;

namespace ColorGarden.Installers
{
    /// <summary>
    /// Project-wide bindings: the models, the server client with its request conveyor, analytics,
    /// ads and the device services every scene shares.
    /// </summary>
    public class ProjectContextInstaller : MonoInstaller<ProjectContextInstaller>
    {
        public override void InstallBindings()
        {
            // Transient, so each scene's factory is made by that scene's container and creates the
            // controllers that scene binds.
            Container.Bind<ControllerFactory>().AsTransient();
            Container.Bind<ILocalStorage>().To<PlayerPrefsLocalStorage>().AsSingle();
            Container.Bind<IUserModel>().To<UserModel>().AsSingle();
            // One instance: GameLogic casts the IGameModel it gets to GameModel.
            Container.Bind<IGameModel>().To<GameModel>().AsSingle();
            Container.Bind<IOnlineEconomyModel>().To<OnlineEconomyModel>().AsSingle();
            Container.Bind<IOfflineEconomyModel>().To<OfflineEconomyModel>().AsSingle();
            Container.Bind<ITileInventoryModel>().To<TileInventoryModel>().AsSingle();
            Container.Bind<ITutorialModel>().To<TutorialModel>().AsSingle();
            Container.Bind<INotificationSettingsHandler>().To<NotificationSettingsHandler>().AsSingle();
            Container.Bind<ApplicationEvents>().AsSingle();
            Container.Bind<IProxyService>().To<ProxyService>().AsSingle();
            Container.Bind<ProxyInfoProvider>().AsSingle();

            Container.Bind<IApiRequestManager>().To<HttpApiRequestManager>().AsSingle();
            Container.Bind<IRequestConveyor>().To<RequestConveyor>().AsSingle();
            Container.Bind<IRequestConveyorStep>().To<SessionRestoreStep>().AsSingle();
            Container.Bind<IRequestConveyorStep>().To<RetryRequestStep>().AsSingle();
            Container.Bind<IUserDataService>().To<UserDataService>().AsSingle();
            Container.Bind<IAnalyticsService>().To<AnalyticsService>().AsSingle();
            // Its services come first in the IService list: the advertising id before the session.
            AuthServiceInstaller.Install(Container);
            Container.Bind<IVideoRewardService, IService>().To<IronSourceService>().AsSingle();

            // The proxy becomes the HTTP default when made, so before the first request.
            Container.Resolve<ProxyInfoProvider>();
            ((RequestConveyor)Container.Resolve<IRequestConveyor>()).Steps = Container.Resolve<List<IRequestConveyorStep>>();
        }
    }
}
