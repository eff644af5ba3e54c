/*
 * Lists four leg cycle phases, numbered from zero starting at Stance.
 */
namespace Vuforia
{
	public enum LegCyclePhase
	{
		Stance = 0,
		Lift,
		Flight,
		Land,
	}
}
