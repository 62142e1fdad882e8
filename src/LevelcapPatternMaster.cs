/*
 * Looks up cap data by parameter type and card rank from the table named levelcap_pattern.
 */
using System.Linq;

/// <summary>
/// Lvキャップ情報マスター
/// </summary>
public class LevelcapPatternMaster : MasterDataBase<LevelcapPatternMaster, LevelcapPatternData>
{
    public override string GetName()
    {
        return "levelcap_pattern";
    }

    /// <summary>
    /// 指定したパターン、指定したレベルのデータ取得
    /// </summary>
    /// <param name="parameterType"></param>
    /// <param name="cardRank"></param>
    /// <returns></returns>
    public LevelcapPatternData Get( int parameterType, int cardRank )
    {
        // Returns null when no row matches. The same pair forms the row key as parameter_type *
        // 1000 + card_rank.
        return ( from v in table.Values
                 where v.parameter_type == parameterType && v.card_rank == cardRank
                 select v ).FirstOrDefault();
    }
}
