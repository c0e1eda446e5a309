/*
 * A component that invokes OnDisableCallback, if one is set, whenever it or its GameObject is
 * disabled.
 */
using UnityEngine;

public class ObjectPoolItem : MonoBehaviour
{
	public System.Action OnDisableCallback;

	public void OnDisable()
	{
		if( OnDisableCallback != null )
		{
			OnDisableCallback();
		}
	}
}
