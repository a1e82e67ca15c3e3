/*
 * Tile progress view that shows star progress as a float, adds stars with optional animation, and
 * holds a well-done flag. It offers a Task for awaiting the animation result and prepares AtoB
 * data for a star index and start transform.
 */
using System.Threading.Tasks;

using Infra.AtoB;

using UnityEngine;

namespace Game.Scripts.UI
{
	public interface ITileProgressView : global::Game.BELBEREL_Engine.Scripts.Common.IView
	{
		bool IsWellDone { set; }
		
		Task AnimationResult { get; }
		
		void SetStarsProgress(float value);
		
		void AddStars(int amount, bool animate = false);

		AtoBDataExtended PrepareDataToAnimate(int starIndex, Transform startFlyPlace);
	}
}
