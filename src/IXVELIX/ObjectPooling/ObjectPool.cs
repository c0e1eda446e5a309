/*
 * A pool whose items are the PoolType component found by GetComponent on each prefab instance,
 * with that instance's GameObject deactivated on initialization; INonGeneric lets pools of
 * different types share one dictionary.
 */
using UnityEngine;

namespace IXVELIX.ObjectPooling
{
	public class ObjectPool<PoolType> : Pool<PoolType>, INonGeneric where PoolType : MonoBehaviour
	{
		public ObjectPool(GameObject prefabReference, int initialQuantity = 0)
		{
			InitializeObjectPool(prefabReference, initialQuantity);
		}

		protected override PoolType GetPoolType (GameObject gameObject)
		{
			// If the instance has no PoolType component, GetComponent returns null.
			return gameObject.GetComponent<PoolType>();
		}

		protected override void InitalizeObject(PoolType item)
		{
			item.gameObject.SetActive(false);
		}
	}
}
