/*
 * A pool of plain GameObjects made from a prefab. The pooled items are the GameObjects themselves,
 * each is deactivated when it is initialized, and the prefab and count go to InitializeObjectPool.
 */
using UnityEngine;

namespace IXVELIX.ObjectPooling
{
	public class GameObjectPool : Pool<GameObject>
	{
		public GameObjectPool(GameObject prefabReference, int initialQuantity = 0)
		{
			InitializeObjectPool(prefabReference, initialQuantity);
		}

		protected override GameObject GetPoolType (GameObject gameObject)
		{
			return gameObject;
		}

		protected override void InitalizeObject(GameObject item)
		{
			item.SetActive(false);
		}
	}
}
