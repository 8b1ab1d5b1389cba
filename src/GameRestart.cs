using UnityEngine;


	/// <summary>
	/// Attached as a component; defaultAction gives a target that does nothing, and the class keeps
	/// no state.
	/// </summary>
	public class GameRestart : MonoBehaviour {

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		public void defaultAction(){
		}
	}
