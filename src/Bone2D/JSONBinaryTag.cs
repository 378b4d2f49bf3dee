/*
 * Numeric tags naming the kinds of node in a binary JSON encoding.
 */
using System;


namespace Bone2D
{
	public enum JSONBinaryTag
	{
		Array         = 1,
		Class         = 2,
		Value         = 3,
		IntValue      = 4,
		DoubleValue   = 5,
		BoolValue     = 6,
		FloatValue    = 7,
	}
}
