/// <summary>
/// Master table of quest rows, identified by the name quests.
/// </summary>
public class QuestMaster : MasterDataBase<QuestMaster, QuestData>
{
    public override string GetName()
    {
        return "quests";
    }
}
