using UnityEngine;

/// <summary>
/// Holds no state and does nothing per frame.
/// </summary>
public class TestDestroy : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
