/*
 * Declares a resource that reports its kind as a value of the generic type TType.
 */
namespace Assets.Scripts.Interfaces
{
	public interface IResource<TType>
	{
		TType Type { get; }
	}
}
