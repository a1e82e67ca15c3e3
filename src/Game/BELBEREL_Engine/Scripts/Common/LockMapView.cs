/*
 * Shows a required star count in a text label, formatted with StarsAmountFormat, and shows or
 * hides its own game object through SetActive.
 */
using TMPro;
using UnityEngine;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class LockMapView : MonoBehaviour,IView
    {
        [SerializeField] private TextMeshProUGUI _starsAmount;
        public readonly string StarsAmountFormat = "{0}";

        public void SetStarsAmount(int availableStars, int requiredStars)
        {
            _starsAmount.text = string.Format(StarsAmountFormat, requiredStars);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
