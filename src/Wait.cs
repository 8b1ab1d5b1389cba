using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

	/// <summary>
	/// Holds references to the waiting-screen texts; the class has no behaviour of its own.
	/// </summary>
	public class Wait : MonoBehaviour {
	

		public Text waitServer;
		public Text chooseYourSeat;
		public Text count;
		public Text waitPlayer;
		// Use this for initialization
		void Start () {
		

		
		
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
