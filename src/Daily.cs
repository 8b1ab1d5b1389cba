/*
 * Empty component: Start, Update and mUpdate have no body.
 */
using UnityEngine;

public class Daily : MonoBehaviour {

	
	void Start () {
	}
	
	void Update () {
	}
	
	public void mUpdate()
	{
		 
	}
}
