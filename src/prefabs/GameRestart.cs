using UnityEngine;
using SimpleJSON;

namespace prefabs{
	/// <summary>
	/// Holds no state and does nothing per frame; the SimpleJSON import is unused here.
	/// </summary>
	public class GameRestart : MonoBehaviour {
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
	}
}
