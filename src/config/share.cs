/*
 * Holds fixed values for social sharing: image file names, numeric ids for each kind of share, and
 * caption and message texts for wins, tournament wins, level-ups and tournament championships. It
 * is a MonoBehaviour but holds only constants.
 */
using UnityEngine;

namespace config
{
	public class Share : MonoBehaviour
	{
		public const string IMAGE_WIN_SHARE 				= "win.jpg";
		public const string IMAGE_WIN_TOURNEY_SHARE		= "wintourney.jpg";
		public const string IMAGE_LEVELUP_SHARE			= "levelup.jpg";
		public const string IMAGE_HALLOFFAME_SHARE		= "hof.jpg";

		/// <summary>
		/// Each id is one more than the last, giving 0, 1, 2 and 3 in order.
		/// </summary>
		public const int 	WIN_SHARE 						= 0 ;
		public const int 	TOURNEY_WIN_SHARE 				= WIN_SHARE + 1;
		public const int	TOURNEY_CHAMPION_SHARE			= TOURNEY_WIN_SHARE + 1;
		public const int 	LEVELUP_SHARE 					= TOURNEY_CHAMPION_SHARE + 1;

		public const string	CAPTION_WIN_SHARE 				= "Dominoooooooes !";
		/// <summary>
		/// The message fragments begin with a space, so the text placed in front of them needs no
		/// trailing space.
		/// </summary>
		public const string 	MESSAGE_WIN_SHARE1 		    		= " just won the ";
		public const string 	MESSAGE_WIN_SHARE2 				= " match. Join the game and play together with your friends now and show them who is the king on the table!";
		
		public const string	CAPTION_WIN_TOURNEY_SHARE		= "Beat me if you can!";
		public const string	MESSAGE_WIN_TOURNEY_SHARE		= " just won one of the tournament series match. Do you think you can beat your friends? Come and join the game to compete with your friends.";
		
		public const string	CAPTION_LVLUP_SHARE			= "Up!Up!Up!";
		/// <summary>
		/// Begins with two spaces, as does the champion message, unlike the one-space win
		/// fragments.
		/// </summary>
		public const string	MESSAGE_LVLUP_SHARE1 			= "  has reach level ";
		public const string 	MESSAGE_LVLUP_SHARE2 			= ". Come and join the game, a lot of prizes waiting for you. What are you waiting for ?";
		
		public const string	CAPTION_TOURNEY_CHAMPION_SHARE	= "King of dominoes!";
		public const string	MESSAGE_TOURNEY_CHAMPION_SHARE	= "  is the winner of the goGaple tournament. Come and join the game, and don’t let your friends get the prize from you again.";
	}
}
