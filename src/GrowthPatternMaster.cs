/*
 * Looks up level-up data for one growth pattern and turns it into cumulative figures. GetArray
 * returns that pattern's rows sorted by player_level, and GetExp, GetLevel and GetGrowthPoint each
 * walk that sorted array in order. They count rows by position, not by the player_level value
 * stored in each row.
 */
using System.Linq;

/// <summary>
/// プレイヤー成長パターンマスター
/// </summary>
public class GrowthPatternMaster : MasterDataBase<GrowthPatternMaster, GrowthPatternData>
{
    public override string GetName()
    {
        return "growth_pattern";
    }

    /// <summary>
    /// 指定したパターンのデータ配列取得
    /// </summary>
    /// <param name="pattern"></param>
    /// <returns></returns>
    public GrowthPatternData[] GetArray( int pattern )
    {
        // Returns an empty array, not null, when the pattern has no rows.
        return ( from v in table.Values
                 where v.levelup_pattern == pattern
                 orderby v.player_level
                 select v ).ToArray();
    }

    /// <summary>
    /// 指定したパターン、指定したレベルのデータ取得
    /// </summary>
    /// <param name="pattern"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public GrowthPatternData Get( int pattern, int level )
    {
        // Returns null when no row has both this pattern and this level.
        return ( from v in table.Values
                 where v.levelup_pattern == pattern && v.player_level == level
                 select v ).FirstOrDefault();
    }

    /// <summary>
    /// 指定したパターン、指定したレベルの経験値取得
    /// Lv1は0
    /// </summary>
    /// <param name="pattern"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetExp( int pattern, int level )
    {
        // Sums the experience_point of the first level-1 rows. For level 3, the first row takes
        // level to 2 and adds its value, the second takes it to 1 and adds its value, and the
        // third hits 0 and stops. Level 1 or lower gives 0.
        GrowthPatternData[] dataArray = GetArray( pattern );
        int result = 0;
        foreach( GrowthPatternData data in dataArray )
        {
            level--;
            if( level <= 0 )
            {
                break;
            }
            result += data.experience_point;
        }
        return result;
    }

    /// <summary>
    /// 指定したパターン、指定した経験値のレベル
    /// </summary>
    /// <param name="pattern"></param>
    /// <param name="exp"></param>
    /// <returns></returns>
    public int GetLevel( int pattern, int exp )
    {
        // Subtracts each row's experience_point in turn and counts one level per row fully paid.
        // For rows of 100 and 200, exp 250 leaves 150 (level 2), then -50 stops: level 2. Exp
        // covering every row gives row count plus one.
        GrowthPatternData[] dataArray = GetArray( pattern );
        int result = 1;
        foreach( GrowthPatternData data in dataArray )
        {
            exp -= data.experience_point;
            if( exp < 0 )
            {
                break;
            }
            result++;
        }
        return result;
    }

    /// <summary>
    /// 指定したパターン、指定したレベルまでに必要な成長ポイント取得
    /// </summary>
    /// <param name="pattern"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetGrowthPoint( int pattern, int level )
    {
        // Same counting as GetExp: level 3 sums the growth_point of the first two rows, and level
        // 1 or lower gives 0.
        int result = 0;
        int index = 1;
        GrowthPatternData[] dataArray = GetArray( pattern );
        foreach( GrowthPatternData data in dataArray )
        {
            if( index >= level )
            {
                break;
            }
            result += data.growth_point;
            index++;
        }
        return result;
    }
}
