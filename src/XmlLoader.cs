/*
 * Declares an empty abstract base that XmlGameLoader derives from, with no members of its own.
 */
using UnityEngine;

public abstract class XmlLoader
{

}
