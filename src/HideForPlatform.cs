/*
 * Turns its GameObject off at start when running on the chosen platform, and always in the Windows
 * editor.
 */
using UnityEngine;

public class HideForPlatform : MonoBehaviour
{
    [SerializeField]
    private RuntimePlatform _platform;

    private void Start()
    {
        if (_platform == Application.platform ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            gameObject.SetActive(false);
        }
    }
}
