/*
 * Recycles pooled components between a free list and an in-use list. GetGameObject reuses the last
 * freed item, or clones prefab when none is free, and RemoveGameObject hands an item back for
 * reuse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

abstract public class BasePool<T> where T : UnityEngine.Component,  ICanPlaceInPool
{
     protected abstract void InitPool();

     protected GameObject prefab;

     private List<T> poolCanUseNow = new List<T>();
     private List<T> poolUsed = new List<T>();

     public BasePool()
     {
         // InitPool runs here, before any derived constructor body, so it must set prefab without
         // relying on state a subclass constructor sets.
         InitPool();
     }

     public T GetGameObject()
     {
         T target;
         if (poolCanUseNow.Count > 0)
         {
             target = poolCanUseNow[poolCanUseNow.Count - 1];
             poolCanUseNow.Remove(target);
             poolUsed.Add(target);
             target.ResetState();
         }
         else
         {
             target = (UnityEngine.Object.Instantiate(prefab) as GameObject).GetComponent<T>();
             poolUsed.Add(target);
             target.InitState();
             target.ResetState();
         }

         return target;
     }

     public void RemoveGameObject(T target)
     {
         // The same item returned twice would sit twice in the free list.
         poolUsed.Remove(target);
         poolCanUseNow.Add(target);
     }
}
