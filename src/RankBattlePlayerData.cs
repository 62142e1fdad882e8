/*
 * Row linking a rank battle to a group of player ids, kept as JSON text, with a quest id and a
 * message.
 */
using LitJson;

/// <summary>
/// ランク戦メンバーガチャ
/// </summary>
[System.Serializable]
public class RankBattlePlayerData : DataBase
{
    public int rank_battle_player_id;
    public int rank_battle_id;
    public string player_ids;
    public int quest_id;
    public string get_message;

    public override int GetPrimaryKey()
    {
        return rank_battle_player_id;
    }

    public override bool IsValid()
    {
        return true;
    }

    /// <summary>
    /// player_ids is parsed with LitJson as a JSON array of ints, such as [3,7].
    /// </summary>
    public int[] GetPlayerIds()
    {
        return JsonMapper.ToObject<int[]>( player_ids );
    }
}
