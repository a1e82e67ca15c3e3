/*
 * Tile back button as a view that exposes its rect transform for tutorials.
 */
using UnityEngine;

namespace Game.Scripts.UI.Game
{
	public interface ITileBackButtonTutorial : global::Game.BELBEREL_Engine.Scripts.Common.IView
	{
		RectTransform Transform { get; }
	}
}
