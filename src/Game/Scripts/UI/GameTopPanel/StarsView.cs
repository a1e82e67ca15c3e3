/*
 * Displays a star count on a TextMeshPro label and shows or hides the whole view's GameObject.
 */
using TMPro;
using UnityEngine;

using Game.BELBEREL_Engine.Scripts.Common;

namespace Game.Scripts.UI.GameTopPanel
{

  public class StarsView : MonoBehaviour, IView
  {
    [SerializeField]
    private TextMeshProUGUI _starsText;

    public void SetStars(int amount)
    {
      _starsText.text = amount.ToString();
    }

    public void SetActive(bool isActive)
    {
      // Deactivating this GameObject also hides its active children, including a label placed
      // under it.
      gameObject.SetActive(isActive);
    }
  }
}
