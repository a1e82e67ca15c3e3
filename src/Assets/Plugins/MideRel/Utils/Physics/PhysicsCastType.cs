using UnityEngine;

namespace Assets.Plugins.MideRel.Utils.Physics
{
	/// <summary>
	/// Types of physics cast
	/// </summary>
	public enum PhysicsCastType
	{
		/// <summary>
		/// Shapes a physics cast can use; reordering changes their numeric values.
		/// </summary>
		Box,
		Cone,
		Sphere,
		Capsule
	}
}
