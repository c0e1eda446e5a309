/*
 * Declares an enum with two audio categories: Music and Effect.
 */
using UnityEngine;

public enum AudioTag
{
    Music, Effect
}
