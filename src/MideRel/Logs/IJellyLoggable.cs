/*
 * Marks an object that carries a settable IJellyLogger for its own log output.
 */
namespace MideRel.Logs
{
    public interface IJellyLoggable
    {
        IJellyLogger InternalLogger { get; set; }
    }
}
