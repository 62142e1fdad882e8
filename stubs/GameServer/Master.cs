// Part of the stand-in game server (a stand-in for the game's real server).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The master data (master.json): one array of rows per master table, plus the values the
    /// server itself needs (version, start_status, start_items, quest_presents, rank_battles, ...).
    /// </summary>
    public class Master
    {
        private readonly JsonData root;

        public Master(string path)
        {
            root = JsonMapper.ToObject(File.ReadAllText(path));
            Version = Server.Format(File.GetLastWriteTime(path));
        }

        /// <summary>
        /// The data's time stamp, answered as syncMaster's last_sync.
        /// </summary>
        public string Version { get; private set; }

        public JsonData Value(string name)
        {
            return Server.Get(root, name);
        }

        public string Text(string name)
        {
            return Server.Str(root, name);
        }

        public int Number(string name)
        {
            return Server.Int(root, name);
        }

        public bool IsTable(string name)
        {
            JsonData table = Value(name);
            return table != null && table.IsArray;
        }

        public List<JsonData> Rows(string table)
        {
            var rows = new List<JsonData>();
            JsonData data = Value(table);
            if (data != null && data.IsArray)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    rows.Add(data[i]);
                }
            }
            return rows;
        }

        public List<JsonData> FindAll(string table, string key, int id)
        {
            return Rows(table).Where(r => Server.Int(r, key) == id).ToList();
        }

        public JsonData Find(string table, string key, int id)
        {
            return Rows(table).FirstOrDefault(r => Server.Int(r, key) == id);
        }

        public JsonData Player(int playerId)
        {
            return Find("players", "player_id", playerId);
        }

        /// <summary>
        /// The level cap row of a player at a rank, keyed by (the player's levelcap_pattern, rank)
        /// as the client's TeamMemberData reads it.
        /// </summary>
        public JsonData LevelCap(JsonData player, int rank)
        {
            int pattern = Server.Int(player, "levelcap_pattern");
            return Rows("levelcap_pattern").FirstOrDefault(
                r => Server.Int(r, "parameter_type") == pattern && Server.Int(r, "card_rank") == rank);
        }

        /// <summary>
        /// Total experience needed to reach a level (GrowthPatternMaster.GetExp).
        /// </summary>
        public int ExpForLevel(int pattern, int level)
        {
            return GrowthRows(pattern).Take(level - 1).Sum(r => Server.Int(r, "experience_point"));
        }

        /// <summary>
        /// Level reached with some experience (GrowthPatternMaster.GetLevel).
        /// </summary>
        public int Level(int pattern, int exp)
        {
            int level = 1;
            foreach (JsonData row in GrowthRows(pattern))
            {
                exp -= Server.Int(row, "experience_point");
                if (exp < 0)
                {
                    break;
                }
                level++;
            }
            return level;
        }

        /// <summary>
        /// Growth points earned up to a level (GrowthPatternMaster.GetGrowthPoint).
        /// </summary>
        public int GrowthPoints(int pattern, int level)
        {
            return GrowthRows(pattern).Take(level - 1).Sum(r => Server.Int(r, "growth_point"));
        }

        private IEnumerable<JsonData> GrowthRows(int pattern)
        {
            return FindAll("growth_pattern", "levelup_pattern", pattern).OrderBy(r => Server.Int(r, "player_level"));
        }
    }
}
