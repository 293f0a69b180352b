// Stand-in for Xft.XWeaponTrail (Xffect weapon trail): holds the trail's mesh object; draws nothing.
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
        // The object carrying the trail's MeshRenderer (set up with the prefab).
        public GameObject goEffect;
    }
}
