// Part of the stand-in game server (a stand-in for the game's real server).
using System;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// Start-up and sync actions, the account and the settings screen.
    /// </summary>
    public partial class Server
    {
        /// <summary>
        /// The user whose user_id and access_key are in the params, or null.
        /// </summary>
        private UserState Auth(JsonData p)
        {
            UserState user = State.FindUser(Int(p, "user_id"));
            if (user == null || user.user.access_key != Str(p, "access_key"))
            {
                return null;
            }
            return user;
        }

        private object GetMaintenance(JsonData p)
        {
            if (State.maintenance != null)
            {
                return State.maintenance;
            }
            JsonData maintenance = master.Value("maintenance");
            return maintenance != null && maintenance.IsObject ? maintenance : null;
        }

        private object GetVersion(JsonData p)
        {
            var answer = new JsonData();
            answer["version"] = master.Text("version");
            return answer;
        }

        /// <summary>
        /// {name, last_sync?}: all rows without last_sync (or with one older than the data), none
        /// otherwise, since the master data does not change while the server runs.
        /// </summary>
        private object SyncMaster(JsonData p)
        {
            string name = Str(p, "name");
            string lastSync = Str(p, "last_sync");
            var answer = new JsonData();
            answer["data"] = new JsonData();
            answer["data"].SetJsonType(JsonType.Array);
            answer["last_sync"] = master.Version;
            if (!master.IsTable(name))
            {
                Console.WriteLine("Unknown master table: " + name);
            }
            else if (lastSync.Length == 0 || string.CompareOrdinal(lastSync, master.Version) < 0)
            {
                answer["data"] = master.Value(name);
            }
            return answer;
        }

        private object EntryUser(JsonData p)
        {
            string name = Str(p, "user_name");
            if (name.Length == 0)
            {
                return false;
            }
            JsonData start = master.Value("start_status");
            var user = new UserState();
            user.user.user_id = ++State.last_user_id;
            user.user.user_name = name;
            user.user.access_key = NewKey();
            user.user.created = user.user.modified = Now();

            StatusRow s = user.status;
            s.user_id = user.user.user_id;
            s.stamina_max = s.stamina_curr = Int(start, "stamina_max");
            s.ticket_max = s.ticket_curr = Int(start, "ticket_max");
            s.dt_stamina = s.dt_ticket = s.modified = Now();
            s.order_max = Int(start, "order_max");
            s.main_order_number = Int(start, "main_order_number");
            s.megaphone = Int(start, "megaphone");
            s.tutorial_state = 1;
            foreach (JsonData item in master.Rows("start_items"))
            {
                user.AddItem(Int(item, "item_id"), Int(item, "amount"));
            }
            State.users[s.user_id.ToString()] = user;
            return user.user;
        }

        // A save of the app's old version has no access key: its user id and name take it over.
        private object GetUser(JsonData p)
        {
            UserState user = Auth(p);
            UserState old = State.FindUser(Int(p, "user_id"));
            if (user == null && Get(p, "access_key") == null && old != null && old.user.user_name == Str(p, "user_name"))
            {
                user = old;
            }
            return user == null ? null : user.user;
        }

        private object GetUserStatus(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null)
            {
                return false;
            }
            user.status.Refresh();
            return user.status;
        }

        private object UpdateTutorialState(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null || Get(p, "tutorial_state") == null)
            {
                return false;
            }
            user.status.tutorial_state = Int(p, "tutorial_state");
            user.status.Refresh();
            return user.status;
        }

        private object GetUserQuests(JsonData p)
        {
            UserState user = Auth(p);
            return user == null ? (object)false : user.user_quests;
        }

        /// <summary>
        /// {model}: all rows of one user table, as a bare array.
        /// </summary>
        private object SyncUser(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null)
            {
                return false;
            }
            switch (Str(p, "model"))
            {
                case "user_items":
                    return user.user_items;
                case "user_presents":
                    return user.user_presents;
                case "team_members":
                    return user.team_members;
                case "team_orders":
                    return user.team_orders;
                case "member_skills":
                    return user.member_skills;
                case "user_quests":
                    return user.user_quests;
            }
            Console.WriteLine("Unknown user table: " + Str(p, "model"));
            return false;
        }

        private object ChangeName(JsonData p)
        {
            UserState user = Auth(p);
            string name = Str(p, "name");
            if (user == null || name.Length == 0)
            {
                return false;
            }
            user.user.user_name = name;
            user.user.modified = Now();
            return user.user;
        }

        private object SetModelChangePassword(JsonData p)
        {
            UserState user = Auth(p);
            string password = Str(p, "password");
            if (user == null || password.Length == 0)
            {
                return false;
            }
            user.model_change_password = password;
            return user.user;
        }

        /// <summary>
        /// {model_change_id (the user id), password}: the account with a new access key, so the
        /// old device's copy is no longer known.
        /// </summary>
        private object ModelChange(JsonData p)
        {
            int userId;
            int.TryParse(Str(p, "model_change_id").Trim(), out userId);
            UserState user = State.FindUser(userId);
            if (user == null || user.model_change_password == null || user.model_change_password != Str(p, "password"))
            {
                return false;
            }
            user.user.access_key = NewKey();
            user.user.modified = Now();
            return user.user;
        }
    }
}
