// Part of the stand-in game server (a stand-in for the game's real server).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The rank battle (event): the current event, its players, tickets, results and rankings.
    /// </summary>
    public partial class Server
    {
        /// <summary>
        /// The current event (a RankBattleData) with available (0 shown but not started, 1
        /// playable, 2 ended but still shown) and the user's record, or null when none is shown.
        /// </summary>
        private object GetRankBattle(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null)
            {
                return false;
            }
            JsonData rankBattle = CurrentRankBattle();
            if (rankBattle == null)
            {
                return null;
            }
            JsonData answer = JsonMapper.ToObject(rankBattle.ToJson());
            answer["available"] = Available(rankBattle);
            answer["user_record"] = JsonMapper.ToObject(JsonMapper.ToJson(Record(user, Int(rankBattle, "rank_battle_id"))));
            return answer;
        }

        /// <summary>
        /// {rank_battle_id, player_id1..4}: the event players, chosen once; player_id1 must be one
        /// of the event's players (rank_battle_player) and owned.
        /// </summary>
        private object SetRankBattlePlayers(JsonData p)
        {
            UserState user = Auth(p);
            JsonData rankBattle = PlayableRankBattle(Int(p, "rank_battle_id"));
            if (user == null || rankBattle == null)
            {
                return false;
            }
            int rankBattleId = Int(rankBattle, "rank_battle_id");
            RecordRow record = Record(user, rankBattleId);
            var ids = new int[4];
            for (int i = 0; i < 4; i++)
            {
                ids[i] = Int(p, "player_id" + (i + 1));
                if (ids[i] != 0 && user.Member(ids[i]) == null)
                {
                    return false;
                }
            }
            var eventPlayers = new List<int>();
            foreach (JsonData row in master.FindAll("rank_battle_player", "rank_battle_id", rankBattleId))
            {
                JsonData list = JsonMapper.ToObject(Str(row, "player_ids"));
                for (int i = 0; i < list.Count; i++)
                {
                    eventPlayers.Add((int)list[i]);
                }
            }
            if (record.player_id1 != 0 || !eventPlayers.Contains(ids[0]))
            {
                return false;
            }
            record.player_id1 = ids[0];
            record.player_id2 = ids[1];
            record.player_id3 = ids[2];
            record.player_id4 = ids[3];
            record.modified = Now();
            return record;
        }

        private object SpendTicket(JsonData p)
        {
            return SpendStatus(p, "spend_ticket_point", true);
        }

        /// <summary>
        /// {rank_battle_id, score, batters}: one more challenge, the best and total scores, and
        /// rank_battle_exp experience for the batters. Answers a BattingResultData.
        /// </summary>
        private object SetRankBattleResult(JsonData p)
        {
            UserState user = Auth(p);
            JsonData rankBattle = PlayableRankBattle(Int(p, "rank_battle_id"));
            int score = Int(p, "score");
            if (user == null || rankBattle == null || score < 0)
            {
                return false;
            }
            RecordRow record = Record(user, Int(rankBattle, "rank_battle_id"));
            record.challenge_count++;
            record.play_record_best = Math.Max(record.play_record_best, score);
            record.play_record_total += score;
            record.modified = Now();
            BattingResult result = GiveExp(user, Get(p, "batters"), master.Number("rank_battle_exp"));
            result.type = 1;
            result.score = score;
            return result;
        }

        /// <summary>
        /// {rank_battle_id, type "total"|"best"}: the records of everyone who played, best first.
        /// </summary>
        private object GetRankBattleRanking(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null)
            {
                return false;
            }
            int rankBattleId = Int(p, "rank_battle_id");
            bool total = Str(p, "type") == "total";
            List<RecordRow> records = State.users.Values
                .Select(u => u.rank_records.Find(r => r.rank_battle_id == rankBattleId))
                .Where(r => r != null && r.challenge_count > 0)
                .ToList();
            records.ForEach(r => Rank(r));
            return records.OrderByDescending(r => total ? r.play_record_total : r.play_record_best).Take(100).ToList();
        }

        private JsonData CurrentRankBattle()
        {
            string now = Now();
            return master.Rows("rank_battles").FirstOrDefault(r => Int(r, "status") == 1
                && string.CompareOrdinal(Str(r, "dt_show_begin"), now) <= 0
                && string.CompareOrdinal(now, Str(r, "dt_show_end")) <= 0);
        }

        private JsonData PlayableRankBattle(int rankBattleId)
        {
            JsonData rankBattle = CurrentRankBattle();
            return rankBattle != null && Int(rankBattle, "rank_battle_id") == rankBattleId && Available(rankBattle) == 1
                ? rankBattle : null;
        }

        private static int Available(JsonData rankBattle)
        {
            string now = Now();
            if (string.CompareOrdinal(now, Str(rankBattle, "dt_begin")) < 0)
            {
                return 0;
            }
            return string.CompareOrdinal(now, Str(rankBattle, "dt_end")) <= 0 ? 1 : 2;
        }

        /// <summary>
        /// The user's record of an event, made on first use; its rankings are brought up to date.
        /// </summary>
        private RecordRow Record(UserState user, int rankBattleId)
        {
            RecordRow record = user.rank_records.Find(r => r.rank_battle_id == rankBattleId);
            if (record == null)
            {
                record = new RecordRow();
                record.user_id = user.user.user_id;
                record.rank_battle_id = rankBattleId;
                record.status = 1;
                record.created = record.modified = Now();
                user.rank_records.Add(record);
            }
            Rank(record);
            return record;
        }

        private void Rank(RecordRow record)
        {
            UserState owner = State.FindUser(record.user_id);
            record.user_name = owner == null ? "" : owner.user.user_name;
            if (record.challenge_count == 0)
            {
                record.best_ranking = record.total_ranking = 0;
                return;
            }
            List<RecordRow> others = State.users.Values
                .Select(u => u.rank_records.Find(r => r.rank_battle_id == record.rank_battle_id))
                .Where(r => r != null && r.challenge_count > 0)
                .ToList();
            record.best_ranking = 1 + others.Count(r => r.play_record_best > record.play_record_best);
            record.total_ranking = 1 + others.Count(r => r.play_record_total > record.play_record_total);
        }
    }
}
