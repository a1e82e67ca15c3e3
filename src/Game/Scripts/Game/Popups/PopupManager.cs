/*
 * Singleton holding a shared fade object and a container for static popups. SetFadeActive toggles
 * the fade, and Start hides it so a scene begins without it.
 */
using UnityEngine;

namespace Game.Scripts.Game.Popups
{
    public class PopupManager : MonoSingleton<PopupManager>, IPopupManager
    {
        [SerializeField] private GameObject _fade;
        [SerializeField] private Transform _staticPopupsContainer;

        public void SetFadeActive(bool isActive)
        {
            _fade.SetActive(isActive);
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }

        private void Start()
        {
            SetFadeActive(false);
        }
    }
}
