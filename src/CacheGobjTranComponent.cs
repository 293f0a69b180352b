/*
 * Component that remembers its own gameObject and transform on first access and returns the stored
 * reference after that, fetching it again only when the stored one compares equal to null.
 */
using UnityEngine;

//掛載此類 代表該遊戲物件被加載上後，會開始將該物品的transform快取
public class CacheGobjTranComponent : MonoBehaviour 
{
    private GameObject cacheGameObject;

    public GameObject CacheGameObject
    {
        get
        {
            if (cacheGameObject == null)
            {
                cacheGameObject = gameObject;
            }
            return cacheGameObject;
        }
    }

    private Transform cacheTransform;

    public Transform CacheTransform
    {
        get
        {
            if (cacheTransform == null)
            {
                cacheTransform = transform;
            }
            return cacheTransform;
        }
    }
}
