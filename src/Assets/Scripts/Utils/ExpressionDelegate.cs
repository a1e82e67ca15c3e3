namespace Assets.Scripts.Utils
{
	/// <summary>
	/// Defines a delegate type which gets an array of parameters and returns a new float value
	/// </summary>
	/// <param name="aParams">Input parameters</param>
	/// <returns>Result</returns>
	public delegate float ExpressionDelegate(params float[] aParams);
}
