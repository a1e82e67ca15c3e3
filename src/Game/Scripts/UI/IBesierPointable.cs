/*
 * Anything exposing a BesierPointInput from the AtoB namespace through one Point property.
 */
using Infra.AtoB;

namespace Game.Scripts.UI
{
	public interface IBesierPointable
	{
		BesierPointInput Point { get; }
	}
}
