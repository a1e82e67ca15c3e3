using System.Collections.Generic;
using System.Threading;
using ColorGarden.Initialization;
using Infra.Controllers.Core;
using Infra.Core;
using UnityEngine;
using Zenject;

namespace ColorGarden.Load
{
    /// <summary>
    /// The load scene's start: initialises the services one after another in binding order, shows
    /// the terms until they are accepted, then runs the load, which opens the lobby.
    /// </summary>
    public class LoadSceneEntryPoint : MonoBehaviour
    {
        [Inject] private List<IService> _services;
        [Inject] private ControllerFactory _controllerFactory;

        private async void Start()
        {
            foreach (var service in _services)
            {
                await service.Initialize(CancellationToken.None);
            }

            var terms = _controllerFactory.Create<TermsPopupController>();
            terms.Start();
            await terms.Completion;

            _controllerFactory.Create<LoadController>().Start();
        }
    }
}
