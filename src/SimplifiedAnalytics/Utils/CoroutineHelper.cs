/*
 * Empty MonoBehaviour that lets plain classes run coroutines on a GameObject.
 */
using UnityEngine;

namespace SimplifiedAnalytics.Utils
{
    public class CoroutineHelper : MonoBehaviour
    {
      
    }
}
