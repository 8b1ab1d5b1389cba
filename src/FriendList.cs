using UnityEngine;

/// <summary>
/// Every method is empty, so attaching this component changes nothing.
/// </summary>
public class FriendList : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void mUpdate(){
	
	}
}
