using ColorGarden.Initialization;
using ColorGarden.Load;
using Zenject;

namespace ColorGarden.Installers
{
    /// <summary>
    /// Load scene bindings: the terms popup and the load controllers.
    /// </summary>
    public class LoaderSceneContextInstaller : MonoInstaller<LoaderSceneContextInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<TermsPopupController>().AsTransient();
            Container.Bind<LoadController>().AsTransient();
            Container.Bind<LoadUserDataController>().AsTransient();
            Container.Bind<LoadSceneController>().AsTransient();
        }
    }
}
