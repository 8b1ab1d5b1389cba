using games.gameQius;
using UnityEngine;

namespace games.gameQius
{
	/// <summary>
	/// Has no behaviour yet.
	/// </summary>
	public class LastPlayer : MonoBehaviour
	{

		// Use this for initialization
		void Start ()
		{

		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}
