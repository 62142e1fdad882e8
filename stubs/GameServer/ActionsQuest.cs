// Part of the stand-in game server (a stand-in for the game's real server).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The tutorial's team, quests (stamina, stage clear, conditions, resume), and what follows a
    /// quest: level-up, scouting and the reward chest.
    /// </summary>
    public partial class Server
    {
        /// <summary>
        /// Gives the players marked initial_member and two batting orders of four. Asking again
        /// answers the same team.
        /// </summary>
        private object CreateInitialMember(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null)
            {
                return false;
            }
            var ids = new List<int>();
            foreach (JsonData player in master.Rows("players").Where(r => Int(r, "initial_member") == 1))
            {
                ids.Add(AddMember(user, player).player_id);
            }
            if (ids.Count == 0)
            {
                return false;
            }
            for (int number = user.team_orders.Count + 1; number <= 2; number++)
            {
                int first = (number - 1) * 4;
                var order = new OrderRow();
                order.user_id = user.user.user_id;
                order.order_number = number;
                order.player_id1 = ids[first % ids.Count];
                order.player_id2 = ids[(first + 1) % ids.Count];
                order.player_id3 = ids[(first + 2) % ids.Count];
                order.player_id4 = ids[(first + 3) % ids.Count];
                order.status = 1;
                order.created = order.modified = Now();
                user.team_orders.Add(order);
            }
            return user.team_members;
        }

        private object SpendUserLife(JsonData p)
        {
            return SpendStatus(p, "spend_life_point", false);
        }

        /// <summary>
        /// Spends stamina or tickets: false when the user has fewer than the points asked for.
        /// </summary>
        private object SpendStatus(JsonData p, string key, bool tickets)
        {
            UserState user = Auth(p);
            int points = Int(p, key);
            if (user == null || points < 0)
            {
                return false;
            }
            StatusRow status = user.status;
            status.Refresh();
            if ((tickets ? status.ticket_curr : status.stamina_curr) < points)
            {
                return false;
            }
            if (tickets)
            {
                status.ticket_curr -= points;
            }
            else
            {
                status.stamina_curr -= points;
            }
            status.Refresh();
            return status;
        }

        /// <summary>
        /// {player_id, type "drink"|"megaphone"}: one condition drink or 100 megaphones bring the
        /// member back to the best condition.
        /// </summary>
        private object RecoverConditions(JsonData p)
        {
            UserState user = Auth(p);
            MemberRow member = user == null ? null : user.Member(Int(p, "player_id"));
            if (member == null)
            {
                return false;
            }
            string type = Str(p, "type");
            bool paid = type == "drink" ? user.SpendItem(2, 1) : type == "megaphone" && user.SpendMegaphones(100);
            if (!paid)
            {
                return false;
            }
            member.cond = 100;
            member.modified = member.dt_update = Now();
            return member;
        }

        /// <summary>
        /// A won stage: progress and clear flags, bonus flags not set before (with their rewards),
        /// experience for the batters and the stage's presents in the present box.
        /// </summary>
        private object ClearStage(JsonData p)
        {
            UserState user = Auth(p);
            JsonData stage = master.Find("stages", "stage_id", Int(p, "stage_id"));
            if (user == null || stage == null || Int(stage, "quest_id") != Int(p, "quest_id"))
            {
                return false;
            }
            int questId = Int(stage, "quest_id");
            int index = Int(stage, "stage_number") - 1;
            QuestRow known = user.user_quests.Find(q => q.quest_id == questId);
            if (index < 0 || index > 8 || !PrequestsCleared(user, questId) || index > (known == null ? 0 : known.progress))
            {
                return false;
            }
            QuestRow quest = UserQuest(user, questId);
            if (index == quest.progress)
            {
                quest.progress++;
                if (quest.progress >= 9)
                {
                    quest.progress = 0;
                    quest.cleared = true;
                    user.status.cleared_stage = Math.Max(user.status.cleared_stage, questId * 9);
                }
            }
            quest.modified = Now();
            QuestDetail detail = quest.detail[index];
            detail.cleared = true;

            // Bonus missions cleared for the first time give their bonus_exp and get_itemN present;
            // having all three for the first time gives the stage's bonus_item.
            bool wasComplete = detail.bonus1_cleared && detail.bonus2_cleared && detail.bonus3_cleared;
            List<JsonData> bonusMissions = master.FindAll("stage_missions", "stage_id", Int(stage, "stage_id"))
                .Where(m => Int(m, "necessity") == 2).ToList();
            JsonData bonus = Get(p, "bonus");
            int exp = Int(stage, "base_exp");
            var presents = new List<int>();
            for (int i = 0; i < 3 && i < bonusMissions.Count; i++)
            {
                if (Int(bonus, i.ToString()) != 1 || detail.GetBonus(i))
                {
                    continue;
                }
                detail.SetBonus(i);
                exp += Int(bonusMissions[i], "bonus_exp");
                presents.Add(Int(stage, "get_item" + (i + 1)));
            }
            int bonusPresent = 0;
            if (!wasComplete && detail.bonus1_cleared && detail.bonus2_cleared && detail.bonus3_cleared)
            {
                bonusPresent = Int(stage, "bonus_item");
            }
            presents = presents.Where(id => id != 0).ToList();
            foreach (int id in presents)
            {
                AddPresent(user, id);
            }
            if (bonusPresent != 0)
            {
                AddPresent(user, bonusPresent);
            }

            // A strategy board (x1.5 item 11, x2 item 4, x3 item 12) is used up and multiplies the
            // experience.
            double rate = Num(p, "strategy_board");
            int board = rate == 1.5 ? 11 : rate == 2 ? 4 : rate == 3 ? 12 : 0;
            if (board != 0 && user.SpendItem(board, 1))
            {
                exp = (int)(exp * rate);
            }

            BattingResult result = GiveExp(user, Get(p, "batters"), exp);
            result.user_quest = quest;
            result.present_id = presents.Count > 0 ? presents[0] : bonusPresent;
            result.bonus_present_id = bonusPresent;
            return result;
        }

        /// <summary>
        /// {player_ids "a,b"}: each batter spends condition by its player's condition_consumption.
        /// </summary>
        private object StageClearConditions(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null)
            {
                return false;
            }
            var members = new List<MemberRow>();
            foreach (string id in Str(p, "player_ids").Split(','))
            {
                int playerId;
                int.TryParse(id.Trim(), out playerId);
                MemberRow member = user.Member(playerId);
                if (member != null && !members.Contains(member))
                {
                    member.cond = Math.Max(0, member.cond - Int(master.Player(playerId), "condition_consumption"));
                    member.modified = member.dt_update = Now();
                    members.Add(member);
                }
            }
            return members;
        }

        private object ResumeBatting(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null || !user.SpendMegaphones(100))
            {
                return false;
            }
            user.status.Refresh();
            return user.status;
        }

        /// <summary>
        /// {player_id, technique, power, run} as totals: no stat may go down or rise above its cap,
        /// and the points spent may not exceed the growth points of the member's level.
        /// </summary>
        private object Levelup(JsonData p)
        {
            UserState user = Auth(p);
            MemberRow member = user == null ? null : user.Member(Int(p, "player_id"));
            JsonData player = member == null ? null : master.Player(member.player_id);
            JsonData cap = player == null ? null : master.LevelCap(player, member.rank);
            if (cap == null)
            {
                return false;
            }
            int technique = Int(p, "technique");
            int power = Int(p, "power");
            int run = Int(p, "run");
            if (technique < member.technique || power < member.power || run < member.run
                || (technique > member.technique && technique > Int(cap, "technic_max"))
                || (power > member.power && power > Int(cap, "power_max"))
                || (run > member.run && run > Int(cap, "run_max")))
            {
                return false;
            }
            int pattern = Int(player, "growth_pattern");
            int used = technique + power + run
                - Int(player, "technique_init") - Int(player, "power_init") - Int(player, "run_init");
            if (used > master.GrowthPoints(pattern, master.Level(pattern, member.exp)))
            {
                return false;
            }
            member.technique = technique;
            member.power = power;
            member.run = run;
            member.modified = member.dt_update = Now();
            return member;
        }

        /// <summary>
        /// {quest_id}: the free scout looks for one of the quest's reward players the user lacks
        /// (the bonus player, getplayer5, once the other four are owned); it finds him with the
        /// quest's scoutN rate. Answers {player_id (0 when none), is_bonus}.
        /// </summary>
        private object ScoutListup(JsonData p)
        {
            UserState user = Auth(p);
            JsonData quest = master.Find("quests", "quest_id", Int(p, "quest_id"));
            if (user == null || quest == null || !QuestCleared(user, Int(quest, "quest_id")))
            {
                return false;
            }
            var candidates = new List<int>();
            for (int i = 1; i <= 4; i++)
            {
                int id = Int(quest, "getplayer" + i + "_id");
                if (id != 0 && user.Member(id) == null)
                {
                    candidates.Add(i);
                }
            }
            bool isBonus = false;
            int bonusId = Int(quest, "getplayer5_id");
            if (candidates.Count == 0 && bonusId != 0 && user.Member(bonusId) == null)
            {
                candidates.Add(5);
                isBonus = true;
            }
            var answer = new JsonData();
            answer["player_id"] = 0;
            answer["is_bonus"] = isBonus;
            if (candidates.Count > 0)
            {
                int slot = candidates[random.Next(candidates.Count)];
                if (random.Next(100) < Int(quest, "scout" + slot))
                {
                    answer["player_id"] = Int(quest, "getplayer" + slot + "_id");
                }
            }
            return answer;
        }

        /// <summary>
        /// {quest_id, player_id, type}: "scout" succeeds with the quest's agreementN rate,
        /// "sasurai" (300 megaphones) and "negotiator" (100 megaphones) always do. Answers the new
        /// member, or false.
        /// </summary>
        private object Scout(JsonData p)
        {
            UserState user = Auth(p);
            JsonData quest = master.Find("quests", "quest_id", Int(p, "quest_id"));
            int playerId = Int(p, "player_id");
            if (user == null || quest == null || playerId == 0 || user.Member(playerId) != null
                || !QuestCleared(user, Int(quest, "quest_id")))
            {
                return false;
            }
            int slot = Enumerable.Range(1, 5).FirstOrDefault(i => Int(quest, "getplayer" + i + "_id") == playerId);
            JsonData player = master.Player(playerId);
            if (slot == 0 || player == null)
            {
                return false;
            }
            string type = Str(p, "type");
            bool success;
            if (type == "scout")
            {
                success = random.Next(100) < Int(quest, "agreement" + slot);
            }
            else if (type == "sasurai")
            {
                success = user.SpendMegaphones(300);
            }
            else
            {
                success = type == "negotiator" && user.SpendMegaphones(100);
            }
            return success ? AddMember(user, player) : (object)false;
        }

        /// <summary>
        /// Opens the reward chest: three groups of three present ids from quest_presents.
        /// </summary>
        private object EnumQuestPresent(JsonData p)
        {
            UserState user = Auth(p);
            JsonData groups = master.Value("quest_presents");
            if (user == null || groups == null)
            {
                return false;
            }
            user.quest_present_group = 1;
            return groups;
        }

        /// <summary>
        /// {group_id 1..3, present_ids}: the groups of the open chest in order, the first free and
        /// the others for 200 megaphones each. The group's presents go to the present box.
        /// </summary>
        private object GetQuestPresent(JsonData p)
        {
            UserState user = Auth(p);
            int group = Int(p, "group_id");
            JsonData ids = Get(master.Value("quest_presents"), group.ToString());
            if (user == null || ids == null || group != user.quest_present_group)
            {
                return false;
            }
            if (group > 1 && !user.SpendMegaphones(200))
            {
                return false;
            }
            user.quest_present_group = group < 3 ? group + 1 : 0;
            var added = new List<PresentRow>();
            for (int i = 0; i < ids.Count; i++)
            {
                added.Add(AddPresent(user, (int)ids[i]));
            }
            return added;
        }

        private QuestRow UserQuest(UserState user, int questId)
        {
            QuestRow quest = user.user_quests.Find(q => q.quest_id == questId);
            if (quest == null)
            {
                quest = new QuestRow();
                quest.user_quest_id = ++State.last_user_quest_id;
                quest.user_id = user.user.user_id;
                quest.quest_id = questId;
                quest.created = quest.modified = Now();
                user.user_quests.Add(quest);
            }
            return quest;
        }

        private bool QuestCleared(UserState user, int questId)
        {
            QuestRow quest = user.user_quests.Find(q => q.quest_id == questId);
            return quest != null && quest.cleared;
        }

        private bool PrequestsCleared(UserState user, int questId)
        {
            string pre = Str(master.Find("quests", "quest_id", questId), "pre_quest_id");
            foreach (string id in pre.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int preId;
                if (int.TryParse(id.Trim(), out preId) && !QuestCleared(user, preId))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
