using System.Collections.Generic;

[System.Serializable]
public class QuestData : DataBase
{
    /// <summary>
    /// quest_id
    /// </summary>
    public int quest_id;
    /// <summary>
    /// クエスト名称
    /// </summary>
    public string quest_name;
    /// <summary>
    /// クエストタイプ 1：ランキング 2：シリアル初期
    /// </summary>
    public int quest_type;
    /// <summary>
    /// 挑戦権利付与条件
    /// </summary>
    public string pre_quest_id;
    /// <summary>
    /// クエスト開始年月日
    /// </summary>
    public string dt_begin;
    /// <summary>
    /// クエスト終了年月日
    /// </summary>
    public string dt_end;
    /// <summary>
    /// ステータス
    /// </summary>
    public int status;
    /// <summary>
    /// created
    /// </summary>
    public string created;
    /// <summary>
    /// modified
    /// </summary>
    public string modified;

    public int week;

    public int level;

    /// <summary>
    /// 選手１
    /// </summary>
    public int getplayer1_id;
    /// <summary>
    /// 選手２
    /// </summary>
    public int getplayer2_id;
    /// <summary>
    /// 選手３
    /// </summary>
    public int getplayer3_id;
    /// <summary>
    /// 選手４
    /// </summary>
    public int getplayer4_id;
    /// <summary>
    /// 選手５
    /// </summary>
    public int getplayer5_id;
    /// <summary>
    /// 偵察
    /// </summary>
    public int scout1;
    public int scout2;
    public int scout3;
    public int scout4;
    public int scout5;
    /// <summary>
    /// 契約
    /// </summary>
    public int agreement1;
    public int agreement2;
    public int agreement3;
    public int agreement4;
    public int agreement5;

    public override int GetPrimaryKey()
    {
        return quest_id;
    }

    public override bool IsValid()
    {
        return ( status != 0 );
    }

    /// <summary>
    /// Always returns five entries in slot order, including unset slots as stored.
    /// </summary>
    public int[] GetPlayerIds()
    {
        List<int> list = new List<int>();
        list.Add( getplayer1_id );
        list.Add( getplayer2_id );
        list.Add( getplayer3_id );
        list.Add( getplayer4_id );
        list.Add( getplayer5_id );
        return list.ToArray();
    }

    public int[] GetPrequestIds()
    {
        // An empty string means no prerequisite and yields null, not an empty array; a null field
        // throws here.
        if( pre_quest_id == "" )
        {
            return null;
        }
        // Comma-separated IDs, e.g. "3,5" gives {3, 5}; a blank or non-numeric entry makes
        // int.Parse throw.
        string[] str = pre_quest_id.Split( ',' );
        List<int> list = new List<int>();
        foreach( string str1 in str )
        {
            list.Add( int.Parse( str1 ) );
        }
        return list.ToArray();
    }
}
