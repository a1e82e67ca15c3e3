/*
 * Registers the authentication, player data, Android registration and advertising-ID services in
 * the container. Singletons are shared by every consumer, while the registration service and the
 * Android ID providers are transient and created anew for each injection.
 */
using ColorGarden.Authentication.Api;
using ColorGarden.Api;
using ColorGarden.Communication;
using ColorGarden.Communication.Authentication.Android;
using ColorGarden.Communication.Authentication.Login;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Communication.Dto.Mapper;
using ColorGarden.Player;
using JellyCommunication.WebApis;
using JellyCommunication.WebGateway;
using JellyCommunication.WebServices;
using Zenject;

namespace ColorGarden.Installers
{
    public class AuthServiceInstaller : Installer<AuthServiceInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<GameSession>().AsSingle();
                
            Container.Bind<IAuthenticationApi>().To<AuthenticationApi>().AsSingle();
            Container.Bind<IPlayerDataApi>().To<PlayerDataApi>().AsSingle();

            Container.Bind<AndroidRegisterRequestFactory>().AsSingle();
            Container.Bind<IStandaloneRegistrationServiceApi>().To<StandaloneAndroidRegistrationServiceApi>().AsTransient();
            Container.Bind<IAndroidDeviceIdProvider>().To<AndroidDeviceIdProvider>().AsTransient();
            Container.Bind<IAndroidSerialNumberProvider>().To<AndroidSerialNumberProvider>().AsTransient();

            Container.Bind<IAdvertisingIdProvider>().To<AdvertisingIdProvider>().AsSingle();
            // One AdvertisingIdProviderService instance answers requests for both IService and
            // IAdvertisingIdProviderService.
            Container.Bind<Infra.Core.IService, IAdvertisingIdProviderService>().To<AdvertisingIdProviderService>().AsSingle();

            // This is a second IService binding alongside the one above, so IService has to be
            // resolved as a collection to reach both.
            Container.Bind<Infra.Core.IService>().To<RestoreUserSessionService>().AsSingle();
        }
    }
}
