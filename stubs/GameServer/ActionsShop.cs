// Part of the stand-in game server (a stand-in for the game's real server).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    /// <summary>
    /// The present box, stamina and ticket recovery, megaphone purchases and the ad reward.
    /// </summary>
    public partial class Server
    {
        // Megaphones of each shop product (Purchaser's product ids).
        private static readonly Dictionary<string, int> Products = new Dictionary<string, int>
        {
            { "megap_120", 120 },
            { "megap_480", 480 },
            { "megap_2200", 2200 },
            { "megap_4600", 4600 },
            { "megap_13000", 13000 },
        };

        private object ReceivePresent(JsonData p)
        {
            UserState user = Auth(p);
            int id = Int(p, "user_present_id");
            PresentRow present = user == null ? null : user.user_presents.Find(r => r.user_present_id == id && r.status == 1);
            if (present == null)
            {
                return false;
            }
            Receive(user, present);
            return present;
        }

        private object ReceiveAllPresents(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null)
            {
                return false;
            }
            List<PresentRow> presents = user.user_presents.Where(r => r.status == 1).ToList();
            foreach (PresentRow present in presents)
            {
                Receive(user, present);
            }
            return presents;
        }

        /// <summary>
        /// {type "item"|"megaphone"}: one stamina item or 100 megaphones fill the stamina. Full
        /// stamina is refused (StaminaMessageBox disables both buttons then).
        /// </summary>
        private object RecoverStamina(JsonData p)
        {
            UserState user = Auth(p);
            string type = Str(p, "type");
            if (user == null)
            {
                return false;
            }
            StatusRow status = user.status;
            status.Refresh();
            if (status.stamina_curr >= status.stamina_max || !(type == "item" ? user.SpendItem(1, 1) : type == "megaphone" && user.SpendMegaphones(100)))
            {
                return false;
            }
            status.stamina_curr = status.stamina_max;
            status.Refresh();
            return status;
        }

        /// <summary>
        /// {type "megaphone"}: 300 megaphones fill the tickets. There is no ticket item, so
        /// "item" is refused.
        /// </summary>
        private object RecoverTicket(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null || Str(p, "type") != "megaphone")
            {
                return false;
            }
            StatusRow status = user.status;
            status.Refresh();
            if (status.ticket_curr >= status.ticket_max || !user.SpendMegaphones(300))
            {
                return false;
            }
            status.ticket_curr = status.ticket_max;
            status.Refresh();
            return status;
        }

        /// <summary>
        /// {product_id, transaction_id, ...}: credits the product's megaphones once per
        /// transaction id and answers the account.
        /// </summary>
        private object BuyMegaphone(JsonData p)
        {
            UserState user = Auth(p);
            int amount;
            if (user == null || !Products.TryGetValue(Str(p, "product_id"), out amount))
            {
                return false;
            }
            string transaction = Str(p, "transaction_id");
            if (transaction.Length == 0 || !State.transactions.Contains(transaction))
            {
                user.status.megaphone += amount;
                if (transaction.Length > 0)
                {
                    State.transactions.Add(transaction);
                }
            }
            return user.user;
        }

        /// <summary>
        /// {count}: a watched ad earns a lottery ticket in 2 hours, from the third ad of the day at
        /// the next 8:00 (as MovieRewardPlayButton tells the player).
        /// </summary>
        private object AdFinishedPlaying(JsonData p)
        {
            UserState user = Auth(p);
            if (user == null)
            {
                return false;
            }
            DateTime now = DateTime.Now;
            DateTime next = now.AddHours(2);
            if (Int(p, "count") > 2)
            {
                next = now.Date.AddHours(8);
                if (next <= now)
                {
                    next = next.AddDays(1);
                }
            }
            user.status.ad_present_date = Format(next);
            return user.status;
        }

        /// <summary>
        /// The ad lottery, once ad_present_date has passed: one item present into the present box.
        /// Answers the present (PresentData), or false before the date.
        /// </summary>
        private object AdGetPresent(JsonData p)
        {
            UserState user = Auth(p);
            string date = user == null ? null : user.status.ad_present_date;
            if (date == null || ParseTime(date) > DateTime.Now)
            {
                return false;
            }
            List<JsonData> items = master.Rows("presents").Where(r => Int(r, "present_type") == 2 && Int(r, "status") != 0).ToList();
            if (items.Count == 0)
            {
                return false;
            }
            JsonData present = items[random.Next(items.Count)];
            AddPresent(user, Int(present, "present_id"));
            user.status.ad_present_date = null;
            return present;
        }

        /// <summary>
        /// Puts a master present into the user's present box, not received yet.
        /// </summary>
        private PresentRow AddPresent(UserState user, int presentId)
        {
            JsonData present = master.Find("presents", "present_id", presentId);
            if (present == null)
            {
                return null;
            }
            int typeId = Int(present, "present_type_id");
            int type = Int(present, "present_type");
            string name = type == 1 ? Str(master.Player(typeId), "player_name")
                : type == 2 ? Str(master.Find("items", "item_id", typeId), "item_name") : "メガホン";
            var row = new PresentRow();
            row.user_present_id = ++State.last_user_present_id;
            row.user_id = user.user.user_id;
            row.present_id = presentId;
            row.present_name = name;
            row.present_amount = Int(present, "present_amount");
            row.status = 1;
            row.created = row.modified = Now();
            user.user_presents.Add(row);
            return row;
        }

        /// <summary>
        /// Gives what a present holds (a player, items or megaphones) and marks it received.
        /// </summary>
        private void Receive(UserState user, PresentRow row)
        {
            JsonData present = master.Find("presents", "present_id", row.present_id);
            int type = Int(present, "present_type");
            int typeId = Int(present, "present_type_id");
            if (type == 1 && master.Player(typeId) != null)
            {
                AddMember(user, master.Player(typeId));
            }
            else if (type == 2)
            {
                user.AddItem(typeId, row.present_amount);
            }
            else if (type == 3)
            {
                user.status.megaphone += row.present_amount;
            }
            row.status = 2;
            row.modified = Now();
        }
    }
}
