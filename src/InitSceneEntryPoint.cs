/*
 * Boot behaviour that waits 0.1 seconds after Start and then loads the scene at the next build
 * index.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitSceneEntryPoint : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(LoadNextScene());
    }
    
    private IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(0.1f);
        // The init scene must not be last in the build list, or the index is out of range.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
