/*
 * Empty state behaviour that adds nothing to StateMachineBehaviour.
 */
using UnityEngine;

public class MapObjAni : StateMachineBehaviour
{

}
