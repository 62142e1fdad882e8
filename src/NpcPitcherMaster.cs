/*
 * Holds NPC pitcher rows and their master table, keyed by npc_pitcher_id. The Get methods turn the
 * per-pitch fields into seven-slot arrays that share one slot order: straight, r, l, r_d, l_d, d,
 * change_up. Index i in one array therefore matches index i in the others.
 */
using System;

[Serializable]
public class NpcPitcherData : DataBase
{

    public int npc_pitcher_id;
    public int player_id;

    public int speed;
    public int power;
    public int control;

    public int course_r;
    public int course_l;
    public int course_r_d;
    public int course_l_d;
    public int course_d;

    public int speed_r;
    public int speed_l;
    public int speed_r_d;
    public int speed_l_d;
    public int speed_d;

    public int speed_change_up;

    public string name_r;
    public string name_l;
    public string name_r_d;
    public string name_l_d;
    public string name_d;
    public string name_change_up;

    public int select_straight;
    public int select_r;
    public int select_l;
    public int select_r_d;
    public int select_l_d;
    public int select_d;
    public int select_change_up;

    public string created;
    public string modified;


    public override int GetPrimaryKey()
    {
        return npc_pitcher_id;
    }

    public override bool IsValid()
    {
        return true;
    }

    /// <summary>
    /// 投手データ取得
    /// </summary>
    public PlayerData Player
    {
        get
        {
            // A player_id that PlayerMaster does not hold yields a generated dummy player instead
            // of null.
            PlayerData data = PlayerMaster.Instance.Get(player_id);
            if (data == null)
            {
                return PlayerData.GenerateDummyData();
            }
            return data;
        }
    }

    /// <summary>
    /// コース成功確率配列
    /// </summary>
    public int[] GetCourses()
    {
        // Slots 0 and 6 are fixed at 0, so only slots 1 to 5 carry course values.
        return new int[] { 0, course_r, course_l, course_r_d, course_l_d, course_d, 0 };
    }

    /// <summary>
    /// 球速配列
    /// </summary>
    public int[] GetSpeeds()
    {
        // Slot 0 is always 0, because the straight pitch has no speed field of its own here.
        return new int[] { 0, speed_r, speed_l, speed_r_d, speed_l_d, speed_d, speed_change_up };
    }

    /// <summary>
    /// 球種名
    /// </summary>
    public string[] GetNames()
    {
        // Slot 0 is a fixed literal rather than a field.
        return new string[] { "ストレート", name_r, name_l, name_r_d, name_l_d, name_d, name_change_up };
    }

    /// <summary>
    /// 球属配列
    /// </summary>
    public int[] GetSelects()
    {
        return new int[] { select_straight, select_r, select_l, select_r_d, select_l_d, select_d, select_change_up };
    }

    /// <summary>
    /// ダミーデータ
    /// </summary>
    public static NpcPitcherData GenerateDummyData()
    {
        // Only the fields set below differ from their defaults: the other numbers stay 0 and the
        // names stay null, so select_straight at 100 is the one non-zero select.
        NpcPitcherData data = new NpcPitcherData();
        data.npc_pitcher_id = 0;
        data.player_id = 0;
        data.speed = 150;
        data.power = 150;
        data.control = 150;
        data.select_straight = 100;
        return data;
    }



}

public class NpcPitcherMaster : MasterDataBase<NpcPitcherMaster, NpcPitcherData>
{
    public override string GetName()
    {
        return "npc_pitchers";
    }
}
