/*
 * An empty MonoBehaviour that adds no data or behaviour to its GameObject.
 */
using UnityEngine;

public class FrameLine : MonoBehaviour
{
}
