/*
 * Sizes a bar's width as a fraction of the width it had at Start; number keys 1 to 4 set 0, 0.3,
 * 0.5 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ScrollBar : MonoBehaviour
{
    private Image _image;
    private RectTransform _rect;
    private float _baseSize;

    private void Start()
    {
        _image = GetComponent<Image>();
        _rect = GetComponent<RectTransform>();

        _baseSize = _rect.rect.width;
    }

    public void SetFill(float val)
    {
        // Relative to the start width, so 400 × 0.3 gives 120. Start must have run first, and
        // values above 1 make the bar wider than at start.
        _rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _baseSize * val);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            SetFill(0f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SetFill(0.3f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            SetFill(0.5f);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            SetFill(1f);
        }
    }
}
