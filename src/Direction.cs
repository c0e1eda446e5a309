/*
 * Direction adds LeftLeft and RightRight to the four values in Directions.
 */
using UnityEngine;

public enum Direction
{
	Up,
	Down,
	Left,
	Right,
	LeftLeft,
	RightRight
}

public enum Directions
{
    Up,
    Down,
    Left,
    Right
}
