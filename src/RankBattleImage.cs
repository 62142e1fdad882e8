/// <summary>
/// Loads the current rank battle's image by appending filename to its rank_battle_img prefix,
/// giving an empty path when there is no battle or no prefix.
/// </summary>
public class RankBattleImage : AutoLoadImageBase {
	public string filename = string.Empty;
	
	protected override string Filename {
		get {
			if ( GameManager.Instance.rankBattle == null ) {
				return string.Empty;
			}
			if ( GameManager.Instance.rankBattle.rank_battle_img == string.Empty ) {
				return string.Empty;
			}

			return GameManager.Instance.rankBattle.rank_battle_img + filename;
		}
	}
}
