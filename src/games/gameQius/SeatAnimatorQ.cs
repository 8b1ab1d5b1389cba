/*
 * Declares the Qiu game's seat animator with a static instance, phase constants and a stored
 * delegate for stopping.
 */
using games.gameGaples;
using UnityEngine;

namespace games.gameQius
{
	public class SeatAnimatorQ : MonoBehaviour
	{
		private const int ST_ANIMATING = 1;
		private const int ST_WAIT_FOR_ANIMATION = 2;
		
		public static SeatAnimatorQ inst;
		private SeatAnimatorQDelegate stopHandler;
		
		public void animStart (float maxTime, Seat seat, SeatAnimatorQDelegate function, float timeUp)
		{
		}
	}
}
