using UnityEngine;
using UnityEngine.UI;

namespace screen.invites{
	/// <summary>
	/// Adds only empty methods; all state comes from BaseInvite.
	/// </summary>
	public class Invite : BaseInvite {
		public void loadFriend(){
        
		}
    
		public void defaultAction(){
        
		}
    
		// Use this for initialization
		void Start () {
        
		}
    
		// Update is called once per frame
		void Update () {
        
		}
    
		public void mUpdate(){
        
		}
	}
}
