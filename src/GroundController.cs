/*
 * Holds empty Start and Update methods and does nothing per frame.
 */
using UnityEngine;

public class GroundController : MonoBehaviour {
	
	//INITIALIZE
	void Start ()
	{	
	    
	}
	
	void Update ()
	{
	
	}
}
