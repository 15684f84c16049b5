// Protocol messages (protobuf), in the style of generated code: only what the game uses.
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    /// <summary>
    /// One message class carries every kind of request and reply. The type field names the kind,
    /// and the sender fills the fields that go with it, as the shop does with PURCHASE_REQUEST and
    /// purchase_product_id. Fields left unset keep their C# defaults: null for the message and
    /// string fields, 0 for numbers, and an empty list for the list field.
    /// </summary>
    [ProtoContract]
    public class req
    {
        /// <summary>
        /// Every enum in this file starts at 1, so no member here is 0. A req made with new and
        /// never given a type therefore holds 0, which matches none of these names. Only the
        /// numbers travel on the wire, so changing a number breaks agreement with the other side,
        /// while renaming a member does not.
        /// </summary>
        public enum type_enum
        {
            CREATE_SESSION = 1, CREATE_SESSION_RESPONSE = 2, GAME_STARTING = 3, FIELD_READY = 4, MOVE = 5, PING = 6, PANG = 7,
            NEXT_HOLE = 8, HOLE_COMPLETED = 9, MINIMIZE_GAME = 10, MATCH_REQUEST = 11, MATCH_REQUEST_RESPONSE = 12,
            USER_JOINED = 13, LEAVE_GAME_MATCH_QUEUE = 14, CONSUME_PERK_REQUEST = 15, CONSUME_PERK_RESPONSE = 16,
            PROMO_MATCH_REQUEST = 17, COLLECT_FREE_BONUS_REQUEST = 18, COLLECT_FREE_BONUS = 19, GET_FRIEND_REQUEST = 20,
            GET_FRIEND = 21, USER_INFO_REQUEST = 22, USER_INFO = 23, GIFT_ACTION_REQUEST = 24, GIFT_ACTION_RESPONSE = 25,
            GET_LEADERBOARD_REQUEST = 26, GET_LEADERBOARD = 27, SHOT_TAKEN = 28, MINIGAME_RESULT = 29, MINIGAME_RESPONSE = 30,
            LUCKY_SHOT_UPDATE_REQUEST = 31, LUCKY_SHOT_UPDATE_RESPONSE = 32, PURCHASE_REQUEST = 33
        }
        /// <summary>
        /// Each ProtoMember number is the field's tag on the wire, and the other side matches
        /// fields by tag, not by C# name. The numbers must stay as they are, while the names can
        /// change. In this class the tags run from 1 to 26 with no gaps.
        /// </summary>
        [ProtoMember(1)] public type_enum type;
        [ProtoMember(2)] public create_session create_session_data;
        [ProtoMember(3)] public create_session_result create_session_response_data;
        [ProtoMember(4)] public game_starting game_starting_data;
        [ProtoMember(5)] public ping ping_data;
        [ProtoMember(6)] public pang pang_data;
        [ProtoMember(7)] public float rtt_data;
        [ProtoMember(8)] public next_hole next_hole_data;
        [ProtoMember(9)] public hole_completed hole_completed_data;
        [ProtoMember(10)] public minimize_game minimize_game_data;
        [ProtoMember(11)] public match_request match_request_data;
        [ProtoMember(12)] public users_joined users_joined_data;
        [ProtoMember(13)] public consume_perk_request consume_perk_request_data;
        [ProtoMember(14)] public string pom_id;
        [ProtoMember(15)] public collect_free_bonus_request collect_free_bonus_request_data;
        [ProtoMember(16)] public collect_free_bonus_result collect_free_bonus_response_data;
        /// <summary>
        /// The list starts out empty, so a message with no entries gives an empty list rather than
        /// null. Every list field declared below in this file is initialised the same way.
        /// </summary>
        [ProtoMember(17)] public List<friend_info> get_friend_response_data = new List<friend_info>();
        [ProtoMember(18)] public string user_info_request_data;
        [ProtoMember(19)] public user_info_result user_info_response_data;
        [ProtoMember(20)] public gift_action gift_action_request_data;
        [ProtoMember(21)] public gift_action_result gift_action_response_data;
        [ProtoMember(22)] public leaderboard get_leaderboard_response_data;
        [ProtoMember(23)] public minigame_result minigame_result_data;
        [ProtoMember(24)] public minigame_response minigame_response_data;
        [ProtoMember(25)] public lucky_shot lucky_shot_update_response_data;
        /// <summary>
        /// The shop fills this from ProductData.ProductId and sends it together with type
        /// PURCHASE_REQUEST.
        /// </summary>
        [ProtoMember(26)] public int purchase_product_id;
    }

    [ProtoContract]
    public class create_session
    {
        public enum realm_enum { DEVELOPMENT = 1, PRODUCTION = 2 }
        [ProtoMember(1)] public string user_id;
        [ProtoMember(2)] public string display_name;
        [ProtoMember(3)] public realm_enum realm;
    }

    [ProtoContract]
    public class create_session_result
    {
        /// <summary>
        /// The result comes together with a lucky_shot and a free_bonus. These are the same types
        /// that come back later in req.lucky_shot_update_response_data and in
        /// collect_free_bonus_result.next_bonus.
        /// </summary>
        public enum result_enum { SUCCESS = 1, BANNED = 2 }
        [ProtoMember(1)] public result_enum result;
        [ProtoMember(2)] public string user_id;
        [ProtoMember(3)] public lucky_shot lucky_shot;
        [ProtoMember(4)] public free_bonus free_bonus;
    }

    /// <summary>
    /// Three floats; game_starting and lucky_shot both use this type for their light_direction.
    /// </summary>
    [ProtoContract]
    public class vector
    {
        [ProtoMember(1)] public float x;
        [ProtoMember(2)] public float y;
        [ProtoMember(3)] public float z;
    }

    [ProtoContract]
    public class game_metadata
    {
        [ProtoMember(1)] public int tier_id;
        [ProtoMember(2)] public string room_pid;
    }

    /// <summary>
    /// Shared by player_info and user_data, each of which holds one as equipped_items.
    /// </summary>
    [ProtoContract]
    public class customization_info
    {
        [ProtoMember(1)] public List<int> ball_items = new List<int>();
        [ProtoMember(2)] public List<int> clubs = new List<int>();
    }

    [ProtoContract]
    public class player_info
    {
        [ProtoMember(1)] public uint id;
        [ProtoMember(2)] public int start_position;
        [ProtoMember(3)] public string display_name;
        [ProtoMember(4)] public string user_id;
        [ProtoMember(5)] public customization_info equipped_items;
    }

    /// <summary>
    /// Reaches the client as req.game_starting_data, tag 4 of req. players holds one player_info
    /// per entry.
    /// </summary>
    [ProtoContract]
    public class game_starting
    {
        [ProtoMember(1)] public game_metadata game_metadata;
        [ProtoMember(2)] public vector light_direction;
        [ProtoMember(3)] public uint player_match_id;
        [ProtoMember(4)] public uint match_id;
        [ProtoMember(5)] public List<player_info> players = new List<player_info>();
        [ProtoMember(6)] public int sudden_death_time;
        [ProtoMember(7)] public int environment;
        [ProtoMember(8)] public List<int> holes_sequence = new List<int>();
        [ProtoMember(9)] public float max_rtt;
    }

    [ProtoContract]
    public class ping
    {
        [ProtoMember(1)] public int id;
        [ProtoMember(2)] public float player_rtt;
    }

    [ProtoContract]
    public class pang
    {
        [ProtoMember(1)] public int id;
    }

    /// <summary>
    /// Reused by next_hole and hole_completed, each of which carries a list of these next to its
    /// own match_id.
    /// </summary>
    [ProtoContract]
    public class player_rank
    {
        [ProtoMember(1)] public uint match_id;
        [ProtoMember(2)] public int points;
        [ProtoMember(3)] public int position;
    }

    [ProtoContract]
    public class next_hole
    {
        [ProtoMember(1)] public uint match_id;
        [ProtoMember(2)] public List<player_rank> rank = new List<player_rank>();
    }

    [ProtoContract]
    public class hole_completed
    {
        [ProtoMember(1)] public uint match_id;
        [ProtoMember(2)] public uint hole_id;
        [ProtoMember(3)] public List<player_rank> rank = new List<player_rank>();
        [ProtoMember(4)] public bool start_sudden_death;
    }

    [ProtoContract]
    public class minimize_game
    {
        [ProtoMember(1)] public bool pause;
        [ProtoMember(2)] public uint match_id;
    }

    [ProtoContract] public class match_request { }

    [ProtoContract]
    public class users_joined
    {
        [ProtoMember(1)] public List<string> users_queue = new List<string>();
    }

    [ProtoContract]
    public class consume_perk_request
    {
        [ProtoMember(1)] public uint perk_id;
    }

    [ProtoContract]
    public class collect_free_bonus_request
    {
        /// <summary>
        /// This class and free_bonus below each declare their own game_type_enum with the same
        /// values. They are distinct C# types, so moving a value from one to the other needs a
        /// cast, even though both go on the wire as the same numbers.
        /// </summary>
        public enum game_type_enum { COIN = 1, CHEST = 2 }
        [ProtoMember(1)] public game_type_enum type;
    }

    [ProtoContract]
    public class free_bonus
    {
        public enum game_type_enum { COIN = 1, CHEST = 2 }
        [ProtoMember(1)] public game_type_enum type;
        [ProtoMember(2)] public int amount;
    }

    [ProtoContract]
    public class collect_free_bonus_result
    {
        [ProtoMember(1)] public free_bonus next_bonus;
    }

    [ProtoContract]
    public class friend_info
    {
        [ProtoMember(1)] public string user_id;
        [ProtoMember(2)] public string display_name;
    }

    [ProtoContract]
    public class achievement_progress
    {
        [ProtoMember(1)] public string id;
        [ProtoMember(2)] public int progress;
    }

    [ProtoContract]
    public class user_data
    {
        [ProtoMember(1)] public string user_id;
        [ProtoMember(2)] public List<achievement_progress> latest_achievements = new List<achievement_progress>();
        [ProtoMember(3)] public customization_info equipped_items;
    }

    [ProtoContract]
    public class user_info_result
    {
        public enum result_enum { SUCCESS = 1, FAILURE = 2 }
        [ProtoMember(1)] public result_enum result;
        [ProtoMember(2)] public user_data user_data;
    }

    /// <summary>
    /// Declared at namespace level so that gift_action and gift_action_result share one type. It
    /// needs no ProtoContract, because protobuf-net writes enums as their numbers.
    /// </summary>
    public enum gift_action_type
    {
        GIFTING_SEND_GIFT = 1, GIFTING_SEND_GIFT_REQUEST = 2, GIFTING_CONSUME_GIFT = 3, GIFTING_CONSUME_GIFT_REQUEST = 4
    }

    [ProtoContract]
    public class gifting_exchange_party
    {
        [ProtoMember(1)] public string user_id;
        [ProtoMember(2)] public string display_name;
    }

    [ProtoContract]
    public class gift_action
    {
        [ProtoMember(1)] public gift_action_type type;
        [ProtoMember(2)] public int amount;
        [ProtoMember(3)] public gifting_exchange_party other_party;
    }

    [ProtoContract]
    public class gift_action_result
    {
        [ProtoMember(1)] public gift_action_type type;
    }

    [ProtoContract] public class leaderboard { }

    /// <summary>
    /// Used on its own as minigame_response.prize and in a list as minigame_response.items_won.
    /// </summary>
    [ProtoContract]
    public class user_info_update
    {
        public enum type_enum { MONEY = 1, DIAMOND = 2, BAG = 3, TIMED_BAG = 4, SPECIAL_CARD = 5 }
        [ProtoMember(1)] public type_enum type;
        [ProtoMember(2)] public int delta_amount;
        [ProtoMember(3)] public int product_id;
    }

    [ProtoContract]
    public class minigame_result
    {
        [ProtoMember(1)] public int result;
        [ProtoMember(2)] public int secondary_id;
    }

    [ProtoContract]
    public class minigame_response
    {
        /// <summary>
        /// Has the same values as user_info_result.result_enum but is a separate type, so a value
        /// cannot be assigned across without a cast.
        /// </summary>
        public enum result_enum { SUCCESS = 1, FAILURE = 2 }
        [ProtoMember(1)] public result_enum result;
        [ProtoMember(2)] public user_info_update prize;
        [ProtoMember(3)] public uint timed_bag_id;
        [ProtoMember(4)] public List<user_info_update> items_won = new List<user_info_update>();
    }

    /// <summary>
    /// Reaches the client both inside create_session_result and as
    /// req.lucky_shot_update_response_data.
    /// </summary>
    [ProtoContract]
    public class lucky_shot
    {
        [ProtoMember(1)] public int secs_until_next_free_lucky_shot;
        [ProtoMember(2)] public int prizeId;
        [ProtoMember(3)] public List<int> already_won = new List<int>();
        [ProtoMember(4)] public int holeId;
        [ProtoMember(5)] public int spawnPointId;
        [ProtoMember(6)] public vector light_direction;
    }
}
