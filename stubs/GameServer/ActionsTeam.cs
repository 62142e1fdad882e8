// Part of the stand-in game server (a stand-in for the game's real server).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The team: batting orders, promotion (Kakusei), skills, new members and experience.
    /// </summary>
    public partial class Server
    {
        // The item that pays for promotions and skills.
        private const int Moukodamashii = 26;

        // Promotion cost in MOUKODAMASHII items by current rank (KakuseiPreparation's table).
        private static readonly int[] KakuseiCost = { 0, 25, 60, 240, 820 };

        /// <summary>
        /// {order_number, player_ids "a,b,c,d"}: every id is 0 or an owned member, none twice.
        /// </summary>
        private object SetTeamOrder(JsonData p)
        {
            UserState user = Auth(p);
            int number = Int(p, "order_number");
            string[] parts = Str(p, "player_ids").Split(',');
            if (user == null || number < 1 || number > Math.Max(2, user.status.order_max) || parts.Length != 4)
            {
                return false;
            }
            var ids = new int[4];
            for (int i = 0; i < 4; i++)
            {
                int.TryParse(parts[i].Trim(), out ids[i]);
                if (ids[i] != 0 && (user.Member(ids[i]) == null || Array.IndexOf(ids, ids[i]) < i))
                {
                    return false;
                }
            }
            OrderRow order = user.team_orders.Find(o => o.order_number == number);
            if (order == null)
            {
                order = new OrderRow { user_id = user.user.user_id, order_number = number, status = 1, created = Now() };
                user.team_orders.Add(order);
            }
            order.player_id1 = ids[0];
            order.player_id2 = ids[1];
            order.player_id3 = ids[2];
            order.player_id4 = ids[3];
            order.modified = Now();
            return order;
        }

        /// <summary>
        /// {player_id, rank (current + 1), tutorial?}: a member at its level cap moves up one rank
        /// for the MOUKODAMASHII cost of its rank. With the tutorial flag in KAKUSEI (100), as the
        /// caller sends it, it is free and the tutorial moves on to SKILL (110). Answers
        /// {user_item, team_member}.
        /// </summary>
        private object Kakusei(JsonData p)
        {
            UserState user = Auth(p);
            MemberRow member = user == null ? null : user.Member(Int(p, "player_id"));
            if (member == null || member.rank >= 5 || Int(p, "rank") != member.rank + 1)
            {
                return false;
            }
            bool tutorial = Int(p, "tutorial") == 1 && user.status.tutorial_state == 100;
            if (!tutorial)
            {
                JsonData player = master.Player(member.player_id);
                JsonData cap = master.LevelCap(player, member.rank);
                int pattern = Int(player, "growth_pattern");
                if (cap == null || master.Level(pattern, member.exp) < Int(cap, "max_level")
                    || !user.SpendItem(Moukodamashii, KakuseiCost[member.rank]))
                {
                    return false;
                }
            }
            else
            {
                user.status.tutorial_state = 110;
            }
            member.rank++;
            member.modified = member.dt_update = Now();
            return new { user_item = user.Item(Moukodamashii), team_member = member };
        }

        /// <summary>
        /// {player_id, skill_id, skill_level, tutorial?}: the next level of one of the player's
        /// skills, for the level's items (item1..3) and MOUKODAMASHII (ticket_count). With the
        /// tutorial flag in SKILL (110), as the caller sends it, it is free and the tutorial moves
        /// on to END (1000).
        /// </summary>
        private object AcquireSkill(JsonData p)
        {
            UserState user = Auth(p);
            MemberRow member = user == null ? null : user.Member(Int(p, "player_id"));
            if (member == null)
            {
                return false;
            }
            int skillId = Int(p, "skill_id");
            int level = Int(p, "skill_level");
            JsonData playerSkill = master.FindAll("player_skills", "player_id", member.player_id)
                .FirstOrDefault(r => Int(r, "skill_id") == skillId);
            JsonData skill = master.FindAll("skills", "skill_id", skillId).FirstOrDefault(r => Int(r, "skill_level") == level);
            MemberSkillRow owned = user.member_skills.Find(s => s.player_id == member.player_id && s.skill_id == skillId);
            int current = owned != null ? owned.skill_level : Int(playerSkill, "skill_level_initial");
            if (playerSkill == null || skill == null || level > Int(playerSkill, "skill_level_max")
                || Int(skill, "pre_skill_level") != current)
            {
                return false;
            }

            bool tutorial = Int(p, "tutorial") == 1 && user.status.tutorial_state == 110;
            if (!tutorial)
            {
                var costs = new List<KeyValuePair<int, int>>();
                for (int i = 1; i <= 3; i++)
                {
                    costs.Add(new KeyValuePair<int, int>(Int(skill, "item" + i + "_id"), Int(skill, "item" + i + "_count")));
                }
                costs.Add(new KeyValuePair<int, int>(Moukodamashii, Int(skill, "ticket_count")));
                costs = costs.Where(c => c.Key != 0 && c.Value > 0).ToList();
                if (costs.Any(c => user.ItemAmount(c.Key) < c.Value))
                {
                    return false;
                }
                foreach (KeyValuePair<int, int> cost in costs)
                {
                    user.SpendItem(cost.Key, cost.Value);
                }
            }
            else
            {
                user.status.tutorial_state = 1000;
            }
            if (owned == null)
            {
                owned = new MemberSkillRow { user_id = user.user.user_id, player_id = member.player_id, skill_id = skillId, created = Now() };
                user.member_skills.Add(owned);
            }
            owned.skill_level = level;
            owned.modified = Now();
            return owned;
        }

        /// <summary>
        /// Adds a player to the team at rank 1 with its initial stats and a normal condition, and
        /// the skills it starts with. An owned player is answered as it is.
        /// </summary>
        private MemberRow AddMember(UserState user, JsonData player)
        {
            int playerId = Int(player, "player_id");
            MemberRow member = user.Member(playerId);
            if (member != null)
            {
                return member;
            }
            member = new MemberRow();
            member.user_id = user.user.user_id;
            member.player_id = playerId;
            member.rank = 1;
            member.technique = Int(player, "technique_init");
            member.power = Int(player, "power_init");
            member.run = Int(player, "run_init");
            member.cond = Int(master.Value("start_status"), "cond");
            member.status = 1;
            member.created = member.modified = member.dt_update = Now();
            user.team_members.Add(member);
            foreach (JsonData skill in master.FindAll("player_skills", "player_id", playerId))
            {
                if (Int(skill, "skill_level_initial") > 0)
                {
                    user.member_skills.Add(new MemberSkillRow
                    {
                        user_id = user.user.user_id,
                        player_id = playerId,
                        skill_id = Int(skill, "skill_id"),
                        skill_level = Int(skill, "skill_level_initial"),
                        created = Now(),
                        modified = Now(),
                    });
                }
            }
            return member;
        }

        /// <summary>
        /// Gives experience to the owned batters ({"player_id": {...}, ...}), up to the experience of
        /// their level cap, and answers them with what each really got.
        /// </summary>
        private BattingResult GiveExp(UserState user, JsonData batters, int exp)
        {
            var members = new List<MemberRow>();
            var exps = new List<int>();
            if (batters != null && batters.IsObject)
            {
                foreach (string key in batters.Keys)
                {
                    int playerId;
                    int.TryParse(key, out playerId);
                    MemberRow member = user.Member(playerId);
                    if (member == null || members.Contains(member))
                    {
                        continue;
                    }
                    JsonData player = master.Player(playerId);
                    JsonData cap = master.LevelCap(player, member.rank);
                    int max = cap == null ? int.MaxValue : master.ExpForLevel(Int(player, "growth_pattern"), Int(cap, "max_level"));
                    int before = member.exp;
                    member.exp = Math.Max(before, Math.Min(max, before + exp));
                    member.modified = member.dt_update = Now();
                    members.Add(member);
                    exps.Add(member.exp - before);
                }
            }
            var result = new BattingResult();
            result.team_members = members.ToArray();
            result.get_exps = exps.ToArray();
            return result;
        }
    }
}
