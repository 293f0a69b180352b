/*
 * Abstract empty MonoBehaviour base with no members of its own.
 */
using UnityEngine;

namespace Acme.CW
{
    public abstract class Widget : MonoBehaviour 
    {

    }
}
