using UnityEngine;

public class RoomGroup {
	public const string LOBBY                           = "lobby";
	public const string AMATEUR							= "amateur"; //room yang dipake gaple amateur -> double
	public const string PROFESSIONAL					= "pro"; //room yang dipake gaple Pro -> double
	public const string WORLD_CLASS						= "wc"; //room yang dipake gaple World Class -> double , 100 Juta -> aslinya.

	public const string QIUQIU							= "qiuqiu"; //room game qiuqiu
	public const string CEMEK							= "cemek"; //room game cemek

	public const string TOURNAMENT						= "tournament"; //room game tournament

	/// <summary>
	/// Currency selector for a room: 0 is coin and 1 is diamond, and diamond rooms take their
	/// stakes from betDiamond.
	/// </summary>
	public const int room_coin = 0;
	public const int room_diamond = 1;

	/// <summary>
	/// Each tier holds four stakes in ascending order; the largest, 100000000, still fits in an
	/// int, so a larger stake would need a wider type.
	/// </summary>
	public static readonly int[] betAmateur 		= new int[] { 5000, 10000, 20000, 50000 };
	public static readonly int[] betProfessional 	= new int[] { 100000, 150000, 250000, 500000 };
	public static readonly int[] betWorldClass 		= new int[] { 10000000, 20000000, 50000000, 100000000 };
	public static readonly int[] betDiamond 		= new int[] { 5, 10, 25, 50 };

}
