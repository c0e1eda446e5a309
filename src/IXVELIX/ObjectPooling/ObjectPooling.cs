/*
 * A registry of pools keyed either by component type or by string id. Subclasses call LoadPrefab
 * to load a prefab from Resources and create its pool, and the static Get methods hand out items
 * from the matching pool. Both dictionaries are static, so all instances share their
 * registrations.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace IXVELIX.ObjectPooling
{
	public class ObjectPooling : Singleton<ObjectPooling>
	{
		static Dictionary< Type, INonGeneric> poolDictionary = new  Dictionary<Type, INonGeneric>();
		static Dictionary< string, GameObjectPool> gameobjectPoolDictionary = new  Dictionary<string, GameObjectPool>();

		protected void LoadPrefab(string objectID, string path, int instances = 0)
		{
			GameObject prefabReference = Resources.Load<GameObject>( path );
						
			// Dictionary.Add throws on a duplicate key, so each id or type can be loaded only
			// once.
			gameobjectPoolDictionary.Add(objectID, new GameObjectPool( prefabReference, instances ));
		}

		protected void LoadPrefab<T>(string path, int instances) where T : MonoBehaviour
		{
			GameObject prefabReference = Resources.Load<GameObject>( path );
			
			
			poolDictionary.Add(typeof(T), new ObjectPool<T>(prefabReference, instances) );
		}

		public static T Get<T>() where T : MonoBehaviour
		{
			// An unregistered type throws KeyNotFoundException; the cast holds because
			// LoadPrefab<T> stores an ObjectPool<T> under typeof(T).
			ObjectPool<T> targetPool = (ObjectPool<T>)poolDictionary[ typeof(T) ];
			return targetPool.Get();
		}

		public static GameObject Get(string objectID)
		{
			return gameobjectPoolDictionary[objectID].Get();
		}
	}
}
