using UnityEngine;

namespace prefabs{
	/// <summary>
	/// Holds no state and does nothing per frame; it only marks a GameObject.
	/// </summary>
	public class InfoHandler : MonoBehaviour {

		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
	}
}
