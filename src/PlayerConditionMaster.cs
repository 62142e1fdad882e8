/*
 * Finds the condition row whose range covers a given value.
 */
using System.Linq;

/// <summary>
/// プレイヤーのコンディションマスター
/// </summary>
public class PlayerConditionMaster : MasterDataBase<PlayerConditionMaster, PlayerConditionData>
{
    public override string GetName()
    {
        return "player_conditions";
    }

    public PlayerConditionData GetByCondition( int condition )
    {
        // Both bounds are inclusive. When ranges overlap, the first matching row yielded wins, and
        // null comes back when none covers the value.
        return (from v in table.Values
                where v.condition_min <= condition && v.condition_max >= condition
                select v).FirstOrDefault();
    }
}
