/*
 * Serializable enum of two motion types, starting at WalkCycle equal zero.
 */
using System;

namespace Vuforia
{
	[Serializable]
	public enum MotionType
	{
    	WalkCycle = 0,
    	Grounded
	}
}
