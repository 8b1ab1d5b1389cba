using UnityEngine;
using UnityEngine.UI;

namespace message{
	public class Text_ItemHandler : MonoBehaviour {

		string _str;

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		

		}

		/// <summary>
		/// Stores text only; Update_text must be called to show it on the Text component.
		/// </summary>
		public void set_txt(string itext){
			_str = itext;
		}

		public string get_txt() {
			return _str;
		}

		public void Update_text(){
			GetComponent<Text> ().text = _str;
		}
	}
}
