/// <summary>
/// Lets an object attempt activation and report through a bool whether the attempt succeeded.
/// </summary>
public interface IActivateable
{
    bool TryActivate();
}
