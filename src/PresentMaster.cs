/// <summary>
/// プレゼントマスター
/// </summary>
public class PresentMaster : MasterDataBase<PresentMaster, PresentData>
{
    /// <summary>
    /// The name presents identifies this master table of present rows.
    /// </summary>
    public override string GetName()
    {
        return "presents";
    }
}
