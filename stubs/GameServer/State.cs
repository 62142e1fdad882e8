// Part of the stand-in game server (a stand-in for the game's real server).
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// Everything the server keeps, saved as JSON to state.json in the data folder. The row
    /// classes carry the field names of the client's data classes, so they are answered as they are.
    /// </summary>
    public class State
    {
        public int last_user_id;
        public int last_session_id;
        public int last_user_present_id;
        public int last_user_quest_id;
        public Dictionary<string, SessionRow> sessions = new Dictionary<string, SessionRow>();
        public Dictionary<string, UserState> users = new Dictionary<string, UserState>();
        public List<string> transactions = new List<string>();
        // When set, GetMaintenance answers it (it overrides the master's "maintenance").
        public MaintenanceRow maintenance;

        public UserState FindUser(int userId)
        {
            UserState user;
            return users.TryGetValue(userId.ToString(), out user) ? user : null;
        }
    }

    public class SessionRow
    {
        public string secret;
        public string created;
    }

    /// <summary>
    /// One account with all of its tables.
    /// </summary>
    public class UserState
    {
        public UserRow user = new UserRow();
        public StatusRow status = new StatusRow();
        public string model_change_password;
        public List<ItemRow> user_items = new List<ItemRow>();
        public List<PresentRow> user_presents = new List<PresentRow>();
        public List<MemberRow> team_members = new List<MemberRow>();
        public List<OrderRow> team_orders = new List<OrderRow>();
        public List<MemberSkillRow> member_skills = new List<MemberSkillRow>();
        public List<QuestRow> user_quests = new List<QuestRow>();
        public List<RecordRow> rank_records = new List<RecordRow>();
        // The next group (1..3) of the reward chest that EnumQuestPresent opened; 0 when none is open.
        public int quest_present_group;

        public MemberRow Member(int playerId)
        {
            return team_members.Find(m => m.player_id == playerId);
        }

        public ItemRow Item(int itemId)
        {
            return user_items.Find(i => i.item_id == itemId);
        }

        public int ItemAmount(int itemId)
        {
            ItemRow item = Item(itemId);
            return item == null ? 0 : item.amount;
        }

        public void AddItem(int itemId, int amount)
        {
            ItemRow item = Item(itemId);
            if (item == null)
            {
                item = new ItemRow { user_id = user.user_id, item_id = itemId, created = Server.Now() };
                user_items.Add(item);
            }
            item.amount += amount;
            item.modified = Server.Now();
        }

        /// <summary>
        /// Takes the items if there are enough; false (and nothing taken) otherwise.
        /// </summary>
        public bool SpendItem(int itemId, int amount)
        {
            if (ItemAmount(itemId) < amount)
            {
                return false;
            }
            if (amount > 0)
            {
                AddItem(itemId, -amount);
            }
            return true;
        }

        public bool SpendMegaphones(int amount)
        {
            if (status.megaphone < amount)
            {
                return false;
            }
            status.megaphone -= amount;
            return true;
        }
    }

    // ---- rows shaped like the client's data classes ----

    public class UserRow
    {
        public int user_id;
        public string user_name;
        public string back_number = "";
        public string twitter = "";
        public string facebook = "";
        public int status = 1;
        public int user_type = 1;
        public string quit_dt;
        public string access_key;
        public string created;
        public string modified;
    }

    public class StatusRow
    {
        public int user_id;
        public int cleared_stage;
        public int stamina_max;
        public int stamina_curr;
        public string dt_stamina;
        public int stamina_elapsed_time;
        public int ticket_max;
        public int ticket_curr;
        public string dt_ticket;
        public int ticket_elapsed_time;
        public int order_max;
        public int main_order_number;
        public string profile_img;
        public int megaphone;
        public int no_ad;
        public string ad_present_date;
        public int tutorial_state;
        public string registration_id;
        public string modified;

        /// <summary>
        /// Adds the points regained since the last change (stamina 1 a minute, tickets 1 every
        /// 5400 s, up to the maximum) and sets the *_elapsed_time fields (0 when full).
        /// </summary>
        public void Refresh()
        {
            DateTime now = DateTime.Now;
            stamina_elapsed_time = Regain(ref stamina_curr, stamina_max, ref dt_stamina, 60, now);
            ticket_elapsed_time = Regain(ref ticket_curr, ticket_max, ref dt_ticket, 5400, now);
        }

        private static int Regain(ref int current, int max, ref string since, int period, DateTime now)
        {
            if (current >= max || since == null)
            {
                since = Server.Format(now);
                return 0;
            }
            DateTime from = Server.ParseTime(since);
            int seconds = Math.Max(0, (int)(now - from).TotalSeconds);
            int gained = seconds / period;
            current = Math.Min(max, current + gained);
            if (current >= max)
            {
                since = Server.Format(now);
                return 0;
            }
            from = from.AddSeconds(gained * period);
            since = Server.Format(from);
            return (int)(now - from).TotalSeconds;
        }
    }

    public class ItemRow
    {
        public int user_id;
        public int item_id;
        public int amount;
        public string created;
        public string modified;
    }

    public class PresentRow
    {
        public int user_present_id;
        public int user_id;
        public int present_id;
        public string present_name;
        public int present_amount;
        // 1 not received, 2 received.
        public int status;
        public string created;
        public string modified;
    }

    public class MemberRow
    {
        public int user_id;
        public int player_id;
        public int rank;
        public int technique;
        public int power;
        public int run;
        public int cond;
        public int exp;
        public int status;
        public string created;
        public string modified;
        public string dt_update;
    }

    public class OrderRow
    {
        public int user_id;
        public int order_number;
        public int player_id1;
        public int player_id2;
        public int player_id3;
        public int player_id4;
        public int status;
        public string created;
        public string modified;
    }

    public class MemberSkillRow
    {
        public int user_id;
        public int player_id;
        public int skill_id;
        public int skill_level;
        public string created;
        public string modified;
    }

    public class QuestRow
    {
        public int user_quest_id;
        public int user_id;
        public int quest_id;
        // The index of the next stage to play (0..8); it goes back to 0 when the ninth is cleared.
        public int progress;
        public bool cleared;
        public string created;
        public string modified;
        public QuestDetail[] detail = NewDetails();

        private static QuestDetail[] NewDetails()
        {
            var details = new QuestDetail[9];
            for (int i = 0; i < details.Length; i++)
            {
                details[i] = new QuestDetail();
            }
            return details;
        }
    }

    public class QuestDetail
    {
        public bool cleared;
        public bool bonus1_cleared;
        public bool bonus2_cleared;
        public bool bonus3_cleared;

        public bool GetBonus(int index)
        {
            return index == 0 ? bonus1_cleared : index == 1 ? bonus2_cleared : bonus3_cleared;
        }

        public void SetBonus(int index)
        {
            if (index == 0)
            {
                bonus1_cleared = true;
            }
            else if (index == 1)
            {
                bonus2_cleared = true;
            }
            else
            {
                bonus3_cleared = true;
            }
        }
    }

    public class RecordRow
    {
        public int user_id;
        public int rank_battle_id;
        public int challenge_count;
        public int play_record_best;
        public int play_record_total;
        public int best_ranking;
        public int total_ranking;
        public int prize_distributed;
        public int player_id1;
        public int player_id2;
        public int player_id3;
        public int player_id4;
        public int status;
        public string created;
        public string modified;
        public string user_name;
    }

    public class MaintenanceRow
    {
        public int id;
        public string title;
        public string body;
        public string dt_begin;
        public string dt_end;
        public int status;
        public string created;
        public string modified;
    }

    /// <summary>
    /// The answer of clearStage and SetRankBattleResult (the client's BattingResultData).
    /// </summary>
    public class BattingResult
    {
        // 0 quest, 1 rank battle.
        public int type;
        public int present_id;
        public int bonus_present_id;
        public QuestRow user_quest;
        public int[] get_exps;
        public MemberRow[] team_members;
        public int score;
    }
}
