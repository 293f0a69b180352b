/*
 * Stores a single integer type value, m_iType, set in the inspector.
 */
using UnityEngine;

public class ForeType : MonoBehaviour
{
    public int m_iType = 0;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
