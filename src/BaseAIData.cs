/*
 * Empty base for AI data; using it directly as the data type marks a behavior that needs no data.
 */
using UnityEngine;

public abstract class BaseAIData
{

}
