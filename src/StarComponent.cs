/*
 * Lights the first count stars and marks the following unlit ones as recommended up to
 * recommendedAmount. For example, count 1 and recommended 3 over three stars gives one lit and two
 * recommended.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarComponent : MonoBehaviour
{
    [SerializeField] StarView[] _starView;

    public StarView[] StarViews => _starView;

    public void SetActiveStars(int count, bool playSound = false, int recommendedAmount = 0)
    {
        for (var i = 0; i < _starView.Length; i++)
        {
            var starActive = count > i;
            var isRecommended = recommendedAmount > 0 && recommendedAmount > i && starActive == false;
            _starView[i].SetActive(starActive, playSound, isRecommended);
        }
    }
}
