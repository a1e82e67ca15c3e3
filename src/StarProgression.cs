/*
 * Shows progress as a filled image that starts empty. Unity clamps fillAmount to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarProgression : MonoBehaviour
{
    [SerializeField] private Image _progressImage;

    private void Awake()
    {
        _progressImage.type = Image.Type.Filled;
        _progressImage.fillAmount = 0f;
    }

    public void SetProgress(float progress)
    {
        _progressImage.fillAmount = progress;
    }
}
