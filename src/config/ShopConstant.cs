/*
 * Groups fixed codes for the shop: tab or category numbers, collectible item ids, item type
 * strings and booster effect ids.
 */
using UnityEngine;

namespace config
{
	public class ShopConstant {
		/// <summary>
		/// Shop categories, numbered 0 to 4.
		/// </summary>
		public const int COLLECTIBLES 		= 0;
		public const int BOOSTER				= 1;
		public const int COIN				= 2;
		public const int DIAMOND				= 3;
		public const int OWNED				= 4;

		/// <summary>
		/// Collectible item ids, numbered 0 to 13 with no gaps.
		/// </summary>
		public const int COLL_TICKET_PIECES 	= 0;
		public const int COLL_TICKET_TOURNAMENT = 1;
		public const int COLL_BEER			= 2;
		public const int COLL_PACK_CIGAR		= 3;
		public const int COLL_PIPE			= 4;
		public const int COLL_COFFEE			= 5;
		public const int COLL_DONUT			= 6;
		public const int COLL_PIZZA			= 7;
		public const int COLL_CIGAR			= 8;
		public const int COLL_WINE			= 9;
		public const int COLL_HANDPHONE 		= 10;
		public const int COLL_CAKE			= 11;
		public const int COLL_EGG			= 12;
		public const int COLL_SUSHI			= 13;

		/// <summary>
		/// Item type codes kept as strings.
		/// </summary>
		public const string TYPE_NOTHING		= "A000";
		public const string TYPE_CRAFT		= "A001";
		public const string TYPE_EQUIP		= "A002";
		public const string TYPE_BOOSTER		= "A003";
		public const string TYPE_VIP			= "A004";

		/// <summary>
		/// Booster effect ids, which start at 1 rather than 0.
		/// </summary>
		public const int ITEM_BOOST_XP_INCR	= 1;
		public const int ITEM_BOOST_COIN_INCR	= 2;
		public const int ITEM_BOOST_COIN_LOSS_DECR = 3;
	}
};
