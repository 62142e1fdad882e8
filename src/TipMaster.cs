/*
 * Keeps the tips table plus a shuffled list of its ids, so Random hands out each tip once per pass
 * and repeats the same order after wrapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// Tip管理
public class TipMaster : MasterDataBase<TipMaster, TipData>
{
	int index;
	List<int> randomTable;

	public override string GetName()
	{
		return "tips";
	}

    // チップテーブルをシャッフルする
    public void Shuffle()
    {
		int length = this.randomTable.Count;
        for (int i = 0 ; i < length; ++i)
        {
            int tmp = this.randomTable[i];
            // Range with int bounds excludes the upper bound, so each slot swaps with itself or a
            // later slot, as in a Fisher-Yates shuffle.
            int rand = UnityEngine.Random.Range(i, length);
            this.randomTable[i] = this.randomTable[rand];
            this.randomTable[rand] = tmp;
        }
        this.index = 0;
    }

	public override bool Set(TipData[] tips, string lastSync)
	{
		if (base.Set(tips, lastSync) == false)
		{
			return false;
		}

		// ランダム検索用テーブルを作成する
        this.randomTable = new List<int>(this.table.Keys.ToArray());
        this.Shuffle();

		return true;
	}

	// シャッフルしたtipsから表示するものを順に返す
	public TipData Random()
	{
		if (this.table == null || this.table.Count == 0)
		{
			return null;
		}

		// Wraps back to the start without reshuffling.
		if (this.randomTable.Count <= this.index)
		{
			this.index = 0;
		}
		int tipsId = this.randomTable[this.index++];
		return this.table[tipsId];
	}
}
