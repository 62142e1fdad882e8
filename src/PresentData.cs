/// <summary>
/// Present ID ranges in the field comment decide the kind of gift.
/// </summary>
[System.Serializable]
public class PresentData : DataBase
{
    /// <summary>
    /// プレゼントID
    /// 1000～9999：強化ポイントプレゼント
    /// 10000～99999：プレイヤーカードプレゼント
    /// 100000～：ガチャチケットプレゼント
    /// </summary>
    public int present_id;

    /// <summary>
    /// プレゼントグループ
    /// </summary>
    public string present_group_caption;

    /// <summary>
    /// グループ表示順
    /// </summary>
    public int present_order;

    /// <summary>
    /// プレゼント種類
    /// </summary>
    public Type present_type;

    /// <summary>
    /// 付与対象ID
    /// </summary>
    public int present_type_id;

    /// <summary>
    /// プレゼントした際の数
    /// </summary>
    public int present_amount;

    /// <summary>
    /// 開始日時
    /// </summary>
    public string dt_begin;

    /// <summary>
    /// 終了日時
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

    /// <summary>
    /// プレゼント種類
    /// </summary>
    public enum Type
    {
        NONE = 0,
        PLAYER = 1,
        ITEM = 2,
        MEGAPHONE = 3,
    }

    public override int GetPrimaryKey()
    {
        return present_id;
    }

    public override bool IsValid()
    {
        // Rows with status 0 are treated as disabled.
        return ( status != 0 );
    }
}
