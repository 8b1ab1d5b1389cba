using UnityEngine;

namespace screen.invites.items
{
	/// <summary>
	/// Empty behaviour with no state, usable as a base or marker component.
	/// </summary>
	public class BaseItem : MonoBehaviour
	{
		// Use this for initialization
		void Start()
		{
		
		}
	
		// Update is called once per frame
		void Update()
		{
		
		}
	}
}
