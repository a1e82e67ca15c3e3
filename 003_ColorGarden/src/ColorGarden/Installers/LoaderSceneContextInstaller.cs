using ColorGarden.Initialization;
using Zenject;

namespace ColorGarden.Installers
{
    /// <summary>
    /// Load scene bindings. Only the terms popup is bound here.
    /// </summary>
    public class LoaderSceneContextInstaller : MonoInstaller<LoaderSceneContextInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<TermsPopupController>().AsTransient();
        }
    }
}
