/*
 * Keeps one UI layer per runtime type in a shared dictionary and finds the scene's UIRoot on
 * demand. Add replaces and destroys an earlier layer of the same type, and Get<T> reads one back
 * by its exact type. The CreateModal helpers instantiate a prefab from Resources or from an asset
 * bundle and place it under Root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRERIX.CW
{
    /// <summary>
    /// Inheriting Dictionary exposes every dictionary member. Registration normally goes through
    /// Add(UILayer), which keys by the layer's own type.
    /// </summary>
    public class UIManager : Dictionary<Type, UILayer>
    {       
        public UIManager()
        {
        }

        private static readonly UIManager instance = new UIManager();
        public static UIManager Singleton
        {
            get
            {
                return instance;
            }
        }

        
       
        private UIRoot root;
        public UIRoot Root
        {
            get
            {
                // The root is cached after the first search. Unity's null check also treats a
                // destroyed object as null, so a destroyed root is searched for again.
                if (root == null)
                {
                    root = UnityEngine.Object.FindObjectOfType(typeof(UIRoot)) as UIRoot;
                }
                return root;
            }
        }

        public T Get<T>() where T : UILayer
        {
            Type key = typeof(T);
            // Keys are exact runtime types, so Get<T> with a base type does not find a layer
            // registered as a derived type.
            if (this.ContainsKey(key))
                return this[key] as T;
            return null;
        }

        public void Add(UILayer layer)
        {
            Type key = layer.GetType();
            if (this.ContainsKey(key))
            {
                // The earlier layer component is destroyed before the new one takes its slot,
                // which keeps one layer per type.
                UnityEngine.Object.Destroy(this[key]);
                this[key] = layer;
            }
            else
            {
                // The two-argument call resolves to Dictionary.Add, not this method.
                this.Add(key, layer);
            }
        }

        private GameObject goConnecting;


        /// <summary>
        /// Loads from Resources and parents the copy under Root at unit scale and local z -20. Logs
        /// and returns null when the prefab is not found.
        /// </summary>
        private GameObject CreateModal(string prefabPath)
        {
            GameObject prefab = Resources.Load(prefabPath) as GameObject;
            if (prefab != null)
            {
                GameObject model = UnityEngine.Object.Instantiate(prefab) as GameObject;
                model.transform.parent = Root.transform;
                model.transform.localScale = Vector3.one;
                model.transform.localPosition = new Vector3(0, 0, -20);
                return model;
            }
            else
            {
                Debug.LogError("Can not create prefab " + prefabPath + " !!");
            }
            return null;
        }


        /// <summary>
        /// Same placement as the Resources overload, but the prefab comes from an asset bundle.
        /// </summary>
        private GameObject CreateModal(string bundleFolder, string assetName)
        {
            GameObject prefab = Game.AssetBundle.Load(bundleFolder, assetName) as GameObject;
            if (prefab != null)
            {
                GameObject model = UnityEngine.Object.Instantiate(prefab) as GameObject;
                model.transform.parent = Root.transform;
                model.transform.localScale = Vector3.one;
                model.transform.localPosition = new Vector3(0, 0, -20);
                return model;
            }
            else
            {
                Debug.LogError("Can not create prefab " + bundleFolder + "," + assetName + " !!");
            }
            return null;
        }



    }
}
