/*
 * State a tutorial reads from a block button, plus its click event and rect transform.
 */
using System;

using UnityEngine;

namespace Game.Scripts.UI.Game
{
	public interface IBlockButtonTutorial
	{
		event Action Clicked;

		bool IsCompleted { get; }

		bool IsActiveAndEnabled { get; }

		bool IsSelected { get; }

		RectTransform RectTransform { get; }
	}
}
