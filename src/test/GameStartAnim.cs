using UnityEngine;
using UnityEngine.UI;
namespace test{
	public class GameStartAnim : MonoBehaviour {
		public Text gameStartText;
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}

		/// <summary>
		/// Assumes gameStartText carries an Animator with a bool parameter named "start".
		/// </summary>
		public void startAnim(){
			gameStartText.GetComponent<Animator>().SetBool("start", true);
		}
	}
}
