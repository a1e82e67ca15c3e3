using UnityEngine;

/// <summary>
/// The tutorial's pointing hand: placed at a point with an offset, turned by an angle, playing
/// the gesture of its tip type.
/// </summary>
public class TutorialTipHand : MonoBehaviour
{
    public enum HandTipType
    {
        Point,
        Swipe,
        Finger
    }

    [SerializeField] private Animator _animator;

    public void SetTipOn(Vector3 position, float angle, Vector3 offset, HandTipType tipType = HandTipType.Point)
    {
        transform.position = position + offset;
        transform.rotation = Quaternion.Euler(0, 0, angle);
        gameObject.SetActive(true);
        _animator.SetTrigger(tipType.ToString());
    }

    public void SetTipActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
