/*
 * An ObjectPoolItem subclass whose constructor only calls the base one.
 */
using UnityEngine;

public class MDObjectPoolItem : ObjectPoolItem {

    public MDObjectPoolItem() : base()
    {
        
    }
}
