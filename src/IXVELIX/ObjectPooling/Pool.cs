using UnityEngine;
using System.Collections.Generic;

namespace IXVELIX.ObjectPooling
{
	/// <summary>
	/// Keeps instances of a prefab for reuse. An item handed out by <see cref="Get"/> comes back
	/// to the pool when its object is deactivated.
	/// </summary>
	public abstract class Pool<PoolType>
	{
		private GameObject prefab;

		private Transform root;

		private readonly Stack<PoolItemReference<PoolType>> items = new Stack<PoolItemReference<PoolType>>();

		/// <summary>
		/// Keeps the prefab, makes the object that holds every item and pre-creates count items.
		/// </summary>
		protected void InitializeObjectPool(GameObject prefab, int count)
		{
			this.prefab = prefab;
			root = new GameObject("Pool: " + prefab.name).transform;

			for (int i = 0; i < count; i++)
			{
				CreateItem();
			}
		}

		/// <summary>
		/// Returns the item of the given instance.
		/// </summary>
		protected abstract PoolType GetPoolType(GameObject gameObject);

		/// <summary>
		/// Readies a new item for the pool; it leaves it deactivated.
		/// </summary>
		protected abstract void InitalizeObject(PoolType item);

		/// <summary>
		/// Hands out an item from the pool, making a new one if the pool is empty. The item is
		/// inactive; the caller activates it.
		/// </summary>
		public PoolType Get()
		{
			if (items.Count == 0)
			{
				CreateItem();
			}

			PoolItemReference<PoolType> reference = items.Pop();
			reference.isInPool = false;
			return reference.poolItem;
		}

		/// <summary>
		/// Makes a new instance under the root and puts it in the pool.
		/// </summary>
		private void CreateItem()
		{
			GameObject instance = Object.Instantiate(prefab, root);

			PoolItemReference<PoolType> reference = new PoolItemReference<PoolType>();
			reference.gameObjectReference = instance;
			reference.poolItem = GetPoolType(instance);
			reference.OnPoolItemDisabled = ReturnToPool;

			ObjectPoolItem poolItem = instance.GetComponent<ObjectPoolItem>();
			if (poolItem == null)
			{
				poolItem = instance.AddComponent<ObjectPoolItem>();
			}
			poolItem.OnDisableCallback = reference.DisablePoolItem;

			// Deactivating puts the item in the pool through OnDisable.
			InitalizeObject(reference.poolItem);
			// An instance of an inactive prefab is never disabled, so it is put in here; this does
			// nothing for an item already in the pool.
			reference.DisablePoolItem();
		}

		/// <summary>
		/// Puts a deactivated item back. OnDisable also comes when a parent of the item is
		/// deactivated or the item is destroyed; such an item stays out of the pool.
		/// </summary>
		private void ReturnToPool(PoolItemReference<PoolType> reference)
		{
			if (reference.gameObjectReference.activeSelf)
			{
				reference.isInPool = false;
				return;
			}
			items.Push(reference);
		}
	}
}
