using UnityEngine;


using System.Security.Cryptography;
using Sfs2X.Util;
using Sfs2X.Logging;
using Sfs2X.Entities.Variables;

namespace screen.payments
{
	/// <summary>
	/// Has no behaviour. mUpdate is empty.
	/// </summary>
	public class PaymentZynga : MonoBehaviour
	{

		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}

		public  void mUpdate ()
		{
			

		}


	}
}
