/*
 * An empty MonoBehaviour subclass that adds no fields or behavior of its own.
 */
using UnityEngine;

namespace Infra.Utils
{
    public class ContextBehavior : MonoBehaviour
    {
    }
}
