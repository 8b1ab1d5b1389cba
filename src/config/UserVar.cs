/*
 * Holds the key strings used to read SmartFox user variables and the objects nested in them, plus
 * integer codes for badge colors. SeatHandler reads the STAT variable as an object and looks for
 * STATUS_BOOSTER inside it to decide which booster icons a seat shows.
 */
using UnityEngine;

namespace config
{
    public class UserVar
    {
        public const string FB_ID = "fb_id";
        public const string BET = "bet";
        public const string STAT = "stat";
        /// <summary>
        /// One stat key per game type, so each game's stats are read under its own key.
        /// </summary>
        public const string GAPLE_STAT = "gapleStat";
        public const string CEMEK_STAT = "cemekStat";
        public const string QIU_STAT = "qiu2Stat";
        public const string FB_NAME = "fb_name";
        public const string LEVEL = "level";
        public const string CREDIT = "credit";
        public const string XP = "xp";
        public const string RATING = "rating";
        public const string CREDIT_TICKET = "credit_ticket";
        public const string DIAMOND = "diamond";
        public const string ROOM_CREDIT = "roomCredit";
        public const string TOURNAMENT = "tournament";
        public const string GAME_WIN = "win";
        public const string GAME_DRAW = "draw";
        public const string GAME_LOSE = "lose";
        /// <summary>
        /// Same string as ROOM_CREDIT, so both names read and write the one variable roomCredit.
        /// </summary>
        public const string QQ_CREDIT = "roomCredit";
        public const string AVATAR = "avatar";
        public const string INVENTORY = "inventory";
        public const string BAG = "bag";
        public const string EQUIP = "equip";
        public const string EQUIP_TIME = "time_eq";
        public const string STATUS_BOOSTER = "status_booster";
        public const string NPC = "npc";
        public const string NPC_PIC = "npc_pic";
        public const string GOOGLE = "isGoogle";
        public const string GOOGLEPIC = "googlePic";
        public const string BADGE = "badge";
        public const string LV_BADGE = "lv_badge";
        public const string LV_BADGE_UPGRADE = "lv_badge_upg";
        public const string TIMELEFT = "timeleft";
        public const string IS_UPGRADING = "is_upgrade";
        /// <summary>
        /// Same string as LEVEL, so a lookup by either name uses the key level.
        /// </summary>
        public const string BADGE_LEVEL = "level";
        public const string BADGE_TIME = "time";
        public const string BADGE_BONUS1 = "bonus1";
        public const string BADGE_BONUS2 = "bonus2";
        public const string BADGE_BONUS3 = "bonus3";
        public const string BADGE_ID = "id";
        public const string BADGE_COST = "cost";
        public const string BADGE_COLOR = "color";
        //color
        public const int BADGE_BLUE = 0;
        /// <summary>
        /// BADGE_BLUE above is 0, so the seven color codes run from 0 to 6 without gaps, and any
        /// int outside that range matches none of the named colors.
        /// </summary>
        public const int BADGE_YELLOW = 1;
        public const int BADGE_GREEN = 2;
        public const int BADGE_PURPLE = 3;
        public const int BADGE_RED = 4;
        public const int BADGE_BLACK = 5;
        public const int BADGE_DARK_BLUE = 6;

    }


}
