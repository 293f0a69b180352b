/*
 * Manual memory steps driven from the inspector. Setting action to 1 loads C001.prefab from
 * MovieActor, 2 instantiates it, 3 drops the prefab reference, 4 unloads unused assets, and 5
 * destroys the clone. Each step runs in one Update, then action returns to 0.
 */
using UnityEngine;
using System;
using Math = CSMath;

namespace OBRERIX.CW.UI
{
    public class TestAssetBundleMemory : MonoBehaviour
    {
        public GameObject prefab;
        public GameObject clone;
        public int action = 0;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (action == 1)
            {
                prefab = Game.AssetBundle.Load("MovieActor", "C001.prefab") as GameObject;
                action = 0;
            }
            else if (action == 2)
            {
                clone = Instantiate(prefab);
                action = 0;
            }
            else if (action == 3)
            {
                prefab = null;
                action = 0;
            }
            else if (action == 4)
            {
                Resources.UnloadUnusedAssets();
                action = 0;
            }
            else if (action == 5)
            {
                Destroy(clone);
                action = 0;
            }
        }

    }

}
