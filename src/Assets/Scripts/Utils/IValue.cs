namespace Assets.Scripts.Utils
{
	/// <summary>
	/// Interface used to describe a value stored internally.
	/// </summary>
	public interface IValue
	{
		/// <summary>
		/// Gets the value as <see cref="float"/>
		/// </summary>
		float Value { get; }
	}
}
