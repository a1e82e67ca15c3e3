/*
 * Exposes one event, raised by TileManager after every tile of a map is set up.
 */
using System;

namespace Assets.Scripts
{
    public interface ITileManager
    {
        event Action MapLoaded;
    }
}
