// Part of the stand-in for the Unity engine: the field attributes of its serializer.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Makes a non-public field serialized: Instantiate copies it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Hides a serialized field in the editor's inspector; it stays serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
