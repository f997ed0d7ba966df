/*
 * Names a horizontal facing, with Undefined as the zero default.
 */
using UnityEngine;

public enum Direction
{
	Undefined = 0,
	Right = 1,
	Left = 2,
}
