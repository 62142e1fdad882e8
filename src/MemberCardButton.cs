/*
 * A member card tied to one team and batting slot, used on both the team edit and select screens.
 * OnClick saves its slot into EditTeamSelect's statics and opens that scene. ChangeOrder works
 * only once SetEditTeamSelect has linked the card, and then asks the select screen to confirm this
 * card's player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// チーム編集画面で、メンバー表示に表示するカード
/// </summary>
public class MemberCardButton : PlayerView
{
    /// <summary>
    /// カードが表しているチーム
    /// </summary>
    public int teamIndex;

    /// <summary>
    /// カードが表している打順
    /// </summary>
    public int orderIndex;

    public EditTeamSelect editTeamSelect;

    /// <summary>
    /// カードを初期化する
    /// </summary>
    public void Initialize(int team_index, int order_index, int player_id)
    {
        teamIndex = team_index;
        orderIndex = order_index;
        this.playerId = player_id;
        // Fills the card through the single-argument Initialize, using the id just stored.
        Initialize(playerId);
    }
    /// <summary>
    /// チーム編集セレクトと紐付ける
    /// </summary>
    public void SetEditTeamSelect(EditTeamSelect editTeamSelect)
    {
        this.editTeamSelect = editTeamSelect;
    }
    /// <summary>
    /// Symbolをクリックしたときの動作を決める
    /// </summary>
    public void OnClick()
    {
        AudioManager.Instance.PlayOK();
        EditTeamSelect.teamIndex = teamIndex;
        EditTeamSelect.orderIndex = orderIndex;

        EventManager.Instance.NextScene("EditTeamSelect", isMaster:true);
    }

    public void ChangeOrder()
    {
        if (editTeamSelect == null)
        {
            return;
        }
        AudioManager.Instance.PlayOK();
        editTeamSelect.ChangePlayerConfirm(playerId);
    }
}
