using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace games.gameGaples
{
	/// <summary>
	/// Not a MonoBehaviour, so Unity never calls Start or Update here.
	/// </summary>
	public class BackCardAnim {

		// Use this for initialization
		void Start () {
		
		
		
		
			
		}
		
		// Update is called once per frame
		void Update () {
	
		}
	}
}
