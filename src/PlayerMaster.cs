/// <summary>
/// プレイヤーマスター
/// </summary>
public class PlayerMaster : MasterDataBase<PlayerMaster, PlayerData>
{
    /// <summary>
    /// The name players identifies this master table of player card rows.
    /// </summary>
    public override string GetName()
    {
        return "players";
    }
}
