/*
 * Enumerates four skin animation styles with implicit values zero through three.
 */
using UnityEngine;

public enum SkinAnimation
{
    SquashAndStretchJump,
    FlatJump,
    SquashAndStretchJumpColorChange,
    SmallJump,
}
