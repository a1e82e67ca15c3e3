using System.Collections;
using UnityEngine;

namespace ColorGarden
{
    /// <summary>
    /// Loading screen over the lobby. ShowProcessing shows it with its processing mark while a
    /// store purchase opens, and hides both again after the processing time.
    /// </summary>
    public class LoadingScreenView : MonoBehaviour, ILoadingScreenView
    {
        [SerializeField] private GameObject _processing;
        [SerializeField] private float _processingSeconds = 2f;

        public bool IsShown => gameObject.activeSelf;

        public void SetActive(bool isActive)
        {
            Show(isActive, false);
        }

        public void SetActiveAnimated(bool isActive)
        {
            Show(isActive, true);
        }

        public void ShowProcessing()
        {
            Show(true, true);
            _processing.SetActive(true);
            StartCoroutine(HideProcessing());
        }

        private IEnumerator HideProcessing()
        {
            yield return new WaitForSeconds(_processingSeconds);
            Show(false, true);
        }

        private void Show(bool isActive, bool isAnimated)
        {
            if (!isActive)
            {
                _processing.SetActive(false);
            }

            gameObject.SetActive(isActive);
            var uiAppearance = GetComponent<UIAppearance>();
            if (uiAppearance != null)
            {
                uiAppearance.Show(isActive, isAnimated);
            }
        }
    }
}
