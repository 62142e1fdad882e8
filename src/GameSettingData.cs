[System.Serializable]
public class GameSettingData : DataBase
{
    /// <summary>
    /// 設定ID
    /// </summary>
    public int setting_id;
    /// <summary>
    /// 設定名称。物理名。
    /// </summary>
    public string setting_name;
    /// <summary>
    /// 設定値（int）。小数点を伴う数値も10倍した値の整数で扱う。
    /// </summary>
    public int setting_value;
    /// <summary>
    /// 分母。出力時にここで指定した値で割った値が出力される。
    /// </summary>
    public int denominator;
    /// <summary>
    /// 設定値（string）。
    /// </summary>
    public string setting_string;

    /// <summary>
    /// created
    /// </summary>
    public string created;
    /// <summary>
    /// modified
    /// </summary>
    public string modified;

    public override int GetPrimaryKey()
    {
        return setting_id;
    }

    /// <summary>
    /// Every row is accepted; there is no status column.
    /// </summary>
    public override bool IsValid()
    {
        return true;
    }
}
