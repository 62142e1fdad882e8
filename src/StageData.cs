/*
 * Describes one stage of a quest and reaches into other master tables for its related data.
 * NpcPitcher and StageMissions run a fresh lookup on every access and keep no cached result.
 * GetMainMission and GetBonusMissions split the stage's missions by necessity. GetItems collects
 * whichever of the three optional reward items are set.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class StageData : DataBase
{
    /// <summary>
    /// StageId
    /// </summary>
    public int stage_id;
    /// <summary>
    /// クエスト番号
    /// </summary>
    public int quest_id;
    /// <summary>
    /// ステージ番号
    /// </summary>
    public int stage_number;
    /// <summary>
    /// 表示用のステージ名（OP１、１０２）など日本語名称
    /// </summary>
    public string stage_name;
    /// <summary>
    /// 挑戦権利付与条件
    /// </summary>
    public int pre_stage_id;
    /// <summary>
    /// NPC選手
    /// </summary>
    public int npc_pitcher_id;

    /// <summary>
    /// 選手数 カードコスト
    /// </summary>
    public int player_number;
    /// <summary>
    /// アウト数上限
    /// </summary>
    public int out_limit;
    /// <summary>
    /// 投球数上限
    /// </summary>
    public int ball_limit;
    /// <summary>
    /// 初期ランナー有無
    /// </summary>
    public int init_runner;
    /// <summary>
    /// 選手が獲得する経験値の計算値
    /// </summary>
    public int base_exp;

    /// <summary>
    /// ステータス 0：無効 1：有効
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

    /// <summary>
    /// The item fields are nullable, so a null means that slot grants nothing.
    /// </summary>
    public int stamina;
    public int? get_item1;
    public int? get_item2;
    public int? get_item3;
    public int? bonus_item;

    public override int GetPrimaryKey()
    {
        return stage_id;
    }

    public override bool IsValid()
    {
        // Status 0 marks the stage invalid, and any other value passes.
        return status != 0;
    }

    /// <summary>
    /// Looked up by npc_pitcher_id on every read.
    /// </summary>
    public NpcPitcherData NpcPitcher
    {
        get
        {
            return DataTableBase<NpcPitcherMaster, NpcPitcherData>.Instance.Get( npc_pitcher_id );
        }
    }

    /// <summary>
    /// Runs a fresh query on the mission table for this stage_id each time it is read.
    /// </summary>
    public StageMissionData[] StageMissions
    {
        get
        {
            return DataTableBase<StageMissionMaster, StageMissionData>.Instance.GetByStageId( stage_id );
        }
    }


    /// <summary>
    /// 獲得アイテムリストを取得する
    /// アイテムリストを利用するシステムを利用時に
    /// 変更箇所削減
    /// </summary>
    /// <returns></returns>
    public int[] GetItems()
    {
        // Keeps the order item1, item2, item3 and skips nulls. With only get_item2 set, the result
        // is a one-element array. bonus_item is not included.
        List<int> items = new List<int>();
        if (get_item1 != null)
        {
            items.Add(get_item1.Value);
        }

        if (get_item2 != null)
        {
            items.Add(get_item2.Value);
        }

        if (get_item3 != null)
        {
            items.Add(get_item3.Value);
        }

        return items.ToArray();
    }

    /// <summary>
    /// メインミッションの取得
    /// </summary>
    /// <returns></returns>
    public StageMissionData GetMainMission()
    {
        // Each StageMissions access in this loop runs the query again. The first MAIN row in table
        // order is returned, or null when none exists.
        for (int i = 0; i < StageMissions.Length; i++)
        {
            if (StageMissions[i].necessity == StageMissionData.MissionType.MAIN)
            {
                return StageMissions[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// ボーナスミッションの取得
    /// </summary>
    /// <returns></returns>
    public StageMissionData[] GetBonusMissions()
    {
        // Collects every BONUS row. The result is an empty array, not null, when there is none.
        List<StageMissionData> list = new List<StageMissionData>();
        for (int i = 0; i < StageMissions.Length; i++)
        {
            if (StageMissions[i].necessity == StageMissionData.MissionType.BONUS)
            {
                list.Add( StageMissions[i] );
            }
        }
        return list.ToArray();
    }
}
