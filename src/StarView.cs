/*
 * Switches a star between its active and inactive images and toggles a separate recommended
 * marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarView : MonoBehaviour
{
    [SerializeField] private Image _recommendedStar;
    [SerializeField] private Image _inactiveStar;
    [SerializeField] private Image _activeStar;

    public void SetActive(bool active, bool animated = false, bool isRecommended = false)
    {
        // Pops from 1.5 scale back to 1 only when the star turns on from off, because enabled is
        // read before it is set below.
        if (animated && !_activeStar.enabled && active)
        {
            _activeStar.transform.localScale = Vector3.one * 1.5f;
            LeanTween.scale(_activeStar.gameObject, Vector3.one, .5f).setEaseOutElastic();
        }

        _activeStar.enabled = active;
        _inactiveStar.enabled = !active;
        _recommendedStar.enabled = isRecommended;
    }
}
