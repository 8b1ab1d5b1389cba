using games.gameGaples;
using UnityEngine;

namespace games.gameQius
{
	/// <summary>
	/// Has no members yet.
	/// </summary>
	public partial class GameQiu : Game
	{

	}
}
