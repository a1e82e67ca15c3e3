/*
 * Shows the injected loading screen's processing state on each click of the Button on the same
 * object; that Button must exist by Start, when the listener is attached.
 */
using Zenject;
using UnityEngine;
using ColorGarden;
using UnityEngine.UI;

namespace Game.Scripts.Game
{
    public class ProcessingPurchaseButton : MonoBehaviour
    {
        [Inject] private ILoadingScreenView _loadingScreen;

        private Button _button;

        private void Start()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            _loadingScreen.ShowProcessing();
        }
    }
}
