/*
 * Integer constants: fourteen STATE_ values numbered 0 to 13 and three SCREEN_ values numbered 0
 * to 2.
 */
using UnityEngine;


namespace config
{
    /// <summary>
    /// Holds the game state and screen constants.
    /// </summary>
	public class GAME_STATE {
		public const int STATE_LOADING   = 0;
		public const int STATE_MAINMENU  = 1;
		public const int STATE_LOBBY     = 2;
		public const int STATE_INGAME    = 3;
		public const int STATE_SHOP      = 4;
		public const int STATE_PROFILE   = 5;
		public const int STATE_INVITE    = 6;
		public const int STATE_RANK      = 7;
		public const int STATE_POPUP     = 8;
		public const int STATE_OPTION    = 9;
		public const int STATE_HELP      = 10;
		public const int STATE_INVENTORY = 11;
		public const int STATE_RESULT    = 12;
		public const int STATE_GAME_END  = 13;
		/// <summary>
		/// Screen codes reuse the numbers 0 to 2, so an int alone cannot tell a screen from a
		/// state.
		/// </summary>
		public const int SCREEN_LOADING  = 0;
		public const int SCREEN_LOBBY    = 1;
		public const int SCREEN_INGAME   = 2;
	}
}
