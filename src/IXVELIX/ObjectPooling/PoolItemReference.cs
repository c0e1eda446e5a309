/*
 * Tracks one pooled item and whether it is back in the pool. DisablePoolItem does nothing while no
 * handler is set; otherwise it marks the item pooled and invokes OnPoolItemDisabled, only once
 * until isInPool is cleared again.
 */
using System;
using UnityEngine;

namespace IXVELIX.ObjectPooling
{
	public class PoolItemReference<PoolType>
	{

		public bool isInPool;
		public PoolType poolItem;

		public Action< PoolItemReference<PoolType> > OnPoolItemDisabled;

		public GameObject gameObjectReference;

		public void DisablePoolItem()
		{
			if( OnPoolItemDisabled!=null && !isInPool )
			{
				isInPool = true;
				OnPoolItemDisabled( this );
			}
		}
	}
}
