// Part of the stand-in for the Unity engine: what Object.Instantiate does, a copy of an object through the
// engine's serialization rules (which fields are copied, and how references inside the copy are remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Deepest nesting of serializable classes that is copied, as the engine's serializer limits it.
        /// </summary>
        private const int MaxDepth = 10;

        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> serializableTypes = new Dictionary<Type, bool>();

        /// <summary>
        /// Copies original; a GameObject or a component is copied with its whole object. The copy is placed under
        /// parent keeping the local values, or at pose, or (neither) where the original is in the world.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, Pose? pose)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new IdentityComparer());
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            List<GameObject> created = new List<GameObject>();
            GameObject root = CopyTree(source, null, map, pairs, created);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map, 0);
            }

            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.LinkCopy(parent);
            }
            else if (pose.HasValue)
            {
                root.transform.localPosition = pose.Value.Position;
                root.transform.localRotation = pose.Value.Rotation;
            }
            else
            {
                root.transform.localPosition = source.transform.position;
                root.transform.localRotation = source.transform.rotation;
            }

            foreach (GameObject gameObject in created)
            {
                World.AddObject(gameObject);
            }
            foreach (GameObject gameObject in created)
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        World.AddBehaviour(behaviour);
                    }
                }
            }
            return map[original];
        }

        /// <summary>
        /// Builds the objects and components of the copy, not yet in the scene, with the local values of the
        /// transforms; every original is mapped to its copy.
        /// </summary>
        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs, List<GameObject> created)
        {
            GameObject copy = new GameObject(original.name, original.transform.GetType(), false);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.SetActiveSilently(original.activeSelf);
            copy.transform.LinkCopy(parent);
            created.Add(copy);
            map[original] = copy;
            map[original.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(original.transform, copy.transform));
            foreach (Component component in original.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.AttachCopy(componentCopy);
                map[component] = componentCopy;
                pairs.Add(new KeyValuePair<Component, Component>(component, componentCopy));
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map, pairs, created);
            }
            return copy;
        }

        /// <summary>
        /// Gives the null serialized fields of a new component the values the engine's serializer gives them:
        /// empty arrays, lists and strings, and new instances of serializable classes.
        /// </summary>
        internal static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(target) != null || typeof(Object).IsAssignableFrom(type) || type.IsValueType)
                {
                    continue;
                }
                if (type == typeof(string))
                {
                    field.SetValue(target, string.Empty);
                }
                else if (type.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (IsList(type))
                {
                    field.SetValue(target, Activator.CreateInstance(type));
                }
                else if (depth < MaxDepth && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    object instance = Activator.CreateInstance(type);
                    FillDefaults(instance, depth + 1);
                    field.SetValue(target, instance);
                }
            }
        }

        /// <summary>
        /// Copies the serialized fields of source into target.
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, Copy(field.GetValue(source), field.FieldType, map, depth));
            }
        }

        /// <summary>
        /// The copy of a serialized value of the declared type: references into the copied objects are remapped,
        /// serializable classes, arrays and lists copied deeply.
        /// </summary>
        private static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object reference = value as Object;
            if (reference != null)
            {
                Object mapped;
                return map.TryGetValue(reference, out mapped) ? mapped : reference;
            }
            if (type.IsArray)
            {
                Array array = (Array)value;
                Type elementType = type.GetElementType();
                Array copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), elementType, map, depth), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                Type elementType = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    copy.Add(Copy(element, elementType, map, depth));
                }
                return copy;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || IsEngineStruct(type))
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            object instance = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? (type.IsValueType ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type))
                : Activator.CreateInstance(type, true);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }

        /// <summary>
        /// The fields the engine serializes: public or [SerializeField], not static, const, readonly or
        /// [NonSerialized], of a serializable type; those of the base classes too.
        /// </summary>
        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (serializedFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || field.IsDefined(typeof(CompilerGeneratedAttribute), false))
                    {
                        continue;
                    }
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && IsSerializable(field.FieldType))
                    {
                        list.Add(field);
                    }
                }
            }
            fields = list.ToArray();
            serializedFields.Add(type, fields);
            return fields;
        }

        /// <summary>
        /// Primitives, strings, enums, the engine's structs and objects, [Serializable] classes and structs of the
        /// game, and arrays and lists of these.
        /// </summary>
        private static bool IsSerializable(Type type)
        {
            bool result;
            if (serializableTypes.TryGetValue(type, out result))
            {
                return result;
            }
            serializableTypes[type] = false;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                result = type.GetArrayRank() == 1 && !element.IsArray && !IsList(element) && IsSerializable(element);
            }
            else if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                result = !element.IsArray && !IsList(element) && IsSerializable(element);
            }
            else
            {
                result = (type.IsPrimitive && type != typeof(IntPtr) && type != typeof(UIntPtr))
                    || type.IsEnum
                    || type == typeof(string)
                    || IsEngineStruct(type)
                    || typeof(Object).IsAssignableFrom(type)
                    || (!type.IsAbstract && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type)
                        && type.IsDefined(typeof(SerializableAttribute), false)
                        && (type.Namespace == null || !type.Namespace.StartsWith("System", StringComparison.Ordinal)));
            }
            serializableTypes[type] = result;
            return result;
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsEngineStruct(Type type)
        {
            return type.IsValueType && type.Assembly == typeof(Object).Assembly;
        }

        /// <summary>
        /// Compares objects by identity, whatever their own equality says.
        /// </summary>
        private sealed class IdentityComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
