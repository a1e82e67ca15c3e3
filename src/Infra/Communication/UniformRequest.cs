using System.Collections.Generic;
using UnityEngine;

namespace Infra.Communication
{
    /// <summary>
    /// The fields every request to the server carries: the application's version and platform.
    /// </summary>
    public class UniformRequest
    {
        public Dictionary<string, object> Fields { get; } = new Dictionary<string, object>
        {
            { "version", Application.version },
            { "platform", Application.platform.ToString() }
        };
    }
}
