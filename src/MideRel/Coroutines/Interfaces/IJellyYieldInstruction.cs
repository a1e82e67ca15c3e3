/*
 * Declares a coroutine yield step that is advanced by calling MoveNext, which returns a bool.
 */
namespace MideRel.Coroutines.Interfaces
{
    public interface IJellyYieldInstruction
    {
        bool MoveNext();
    }
}
