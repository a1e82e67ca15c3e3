namespace Assets.Scripts.Utils
{
	/// <summary>
	/// Defines a delegate type which gets an array of parameters and returns an array of new float values
	/// </summary>
	/// <param name="aParams">Input parameters</param>
	/// <returns>Result</returns>
	public delegate float[] MultiResultDelegate(params float[] aParams);
}
