/*
 * Component with no behaviour; its constructor and Start are both empty.
 */
using UnityEngine;

public class EnvironmentObjectShadow : MonoBehaviour 
{
    public EnvironmentObjectShadow() { }

	void Start () 
	{
	
	}
}
