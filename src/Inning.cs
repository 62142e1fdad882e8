/*
 * Runs the pre-battle stage screen. It shows the stage name, main mission, NPC pitcher and stamina
 * cost, keeps the condition icons of two team orders current, lets the user slide between the two
 * orders by flick or button, and starts the batting quest. The static stage, quest and npcPitcher
 * are read by the detail panels opened from here. Start runs Initialize, which waits for master
 * and user data, positions the order panels and starts UpdateConditions, which repeats once per
 * frame. StartGame uses currOrder and selectedPlayerIndex to pick the batters and uses
 * useStrategyBoard for the quest's board rate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class Inning : MonoBehaviour {

	/// <summary>
	/// Initialize reads these; when quest is still null it loads a fixed stage and that stage's
	/// quest.
	/// </summary>
	static public StageData stage = null;
	static public QuestData quest = null;
	static public NpcPitcherData npcPitcher = null;
	public Text stageName;
	public Text mainMission;
	public Text npcPitcherName;
	public Text stamina;
	public PitcherDetailPanel pitcherDetailPanel;
	public GameObject strategyBoardPanel;
	public Text useStrategyBoardText;

	private UserItemData boardOn;
	private UserItemData boardTw;
	private UserItemData boardTh;

	/// <summary>
	/// The shown team order, 1 or 2. The TeamOrder table is indexed with currOrder - 1.
	/// </summary>
	private int currOrder = 1;

    /// <summary>
    /// Slide of the order panels in the same units as distBetweenOrder: 0 at order 1 and
    /// -distBetweenOrder at order 2.
    /// </summary>
    private float currOffset;
    private float distBetweenOrder;
    /// <summary>
    /// Each frame of a slide moves 2 × 0.05 = 10% of distBetweenOrder, so a full switch takes about
    /// 10 frames.
    /// </summary>
    private float changeViewRate = 0.05f;
    private float initialOffset;

    /// <summary>
    /// Each slide takes a new id, and a running slide stops once a newer one has taken a different
    /// id.
    /// </summary>
    private int flickId = 0;

    /// <summary>
    /// A zero flickStart means no press began inside goView, and judgeFlick then ignores the
    /// release.
    /// </summary>
    private Vector2 flickStart = Vector2.zero;
    private Vector2 flickEnd = Vector2.zero;

    private int distFlickMin;

    public GameObject goView;

    [SerializeField] private Sprite switchOn;
    [SerializeField] private Sprite switchOff;
    [SerializeField] private Sprite switch1On;
    [SerializeField] private Sprite switch1Off;
    [SerializeField] private Sprite switch2On;
    [SerializeField] private Sprite switch2Off;
    private bool beginStartGame = false;

	void Start () {

		StartCoroutine(Initialize());
    }

    void Update(){
        // Touch and mouse input feed the same flick handlers.
        if( 0 < Input.touchCount ){
            if( Input.GetTouch(0).phase == TouchPhase.Began ){
                BeginFlick(Input.GetTouch(0).position);
            }else if( Input.GetTouch(0).phase == TouchPhase.Ended ){
                judgeFlick(Input.GetTouch(0).position);
            }
        }
        if( Input.GetMouseButtonDown(0) ){
			BeginFlick(Input.mousePosition);
		}else if( Input.GetMouseButtonUp(0) ){
			judgeFlick(Input.mousePosition);
		}
    }
	
    private int selectedPlayerIndex = 0;
    public float useStrategyBoard = 1.0f;

	IEnumerator Initialize () {

		// Both syncs must finish before any table below is read.
		if (!MasterManager.Instance.IsSyncComplete ()) {
			yield return StartCoroutine (MasterManager.Instance.WaitSyncComplete ());
		}

		if (!UserManager.Instance.IsSyncComplete ()) {
			yield return StartCoroutine (UserManager.Instance.WaitSyncComplete ());
		}
		if(quest == null){
			stage = DataTableBase<StageMaster, StageData>.Instance.Get(529);
			quest = DataTableBase<QuestMaster, QuestData>.Instance.Get(stage.quest_id);
		}

		stageName.text = stage.stage_name;
		mainMission.text = stage.GetMainMission().mission_name;
		npcPitcher = stage.NpcPitcher;
		pitcherDetailPanel.pitcherId = npcPitcher.npc_pitcher_id;
		npcPitcherName.text = stage.NpcPitcher.Player.player_name;
		stamina.text = "-" + stage.stamina.ToString();

		Transform memberConObj = GameObject.Find( "MaskPanel" ).transform;
		Vector4 btnOnColor = new Vector4(1f, 1f, 1f, 1f);
		Vector4 btnGrayColor = new Vector4(0.5f, 0.5f, 0.5f, 1f);

		// On a one-player stage, players 2 to 4 of both orders start grayed until SelectPlayer
		// picks one. On other stages every image shows normally and its button is disabled,
		// because StartGame takes the first player_number slots.
		if(stage.player_number == 1){
			for(int j = 1; j <= 2; j++){
				for(int i = (stage.player_number + 1); i <= 4; i++){
					memberConObj.Find("PanelOrder" + j + "/PanelPlayer" + i + "/Image").GetComponent<RawImage>().color = btnGrayColor;
				}
			}
		}else{
			for(int j = 1; j <= 2; j++){
				for(int i = 1; i <= 4; i++){
					memberConObj.Find("PanelOrder" + j + "/PanelPlayer" + i + "/Image").GetComponent<RawImage>().color = btnOnColor;
					memberConObj.Find("PanelOrder" + j + "/PanelPlayer" + i + "/Image").GetComponent<Button>().interactable = false;
				}
			}
		}

        // Not awaited; the loop runs for as long as this object keeps running coroutines.
        StartCoroutine(UpdateConditions());

        // Measured only once: initialOffset is order 1's x position, and distBetweenOrder is the
        // gap to order 2.
        if(distBetweenOrder == 0){

            RectTransform panelOrder1 = memberConObj.FindChild("PanelOrder1").GetComponent<RectTransform>();
            RectTransform panelOrder2 = memberConObj.FindChild("PanelOrder2").GetComponent<RectTransform>();

            initialOffset = panelOrder1.position.x;

            distBetweenOrder = panelOrder2.position.x - panelOrder1.position.x;

            currOffset = ( (1 - currOrder) * distBetweenOrder );
        
        }

        // Places each panel relative to currOrder; with currOrder 1, panel 1 sits at initialOffset
        // and panel 2 at initialOffset + distBetweenOrder.
        for(int odIdx = 1; odIdx <= 2; odIdx ++){

            float offset = initialOffset - ( (currOrder - odIdx) * distBetweenOrder );
                                
            RectTransform panelOrder = memberConObj.FindChild("PanelOrder" + odIdx).GetComponent<RectTransform>();

            panelOrder.position = new Vector3(offset, panelOrder.position.y, panelOrder.position.z);

        }

    }

	public IEnumerator UpdateConditions () {

		// Last shown condition per player id, so each icon is reloaded only when that player's
		// cond changes.
		Dictionary<int, int> playerConditions = new Dictionary<int, int>();

		// 更新ごとに実行
		while(true) {

			Transform memberConObj = GameObject.Find( "MaskPanel" ).transform;
			bool isUpdate = false;

			// 各選手の調子を更新
			for(int o=1; o<=2; o++){

				// Each order supplies at least four player ids; order o is read from table index o
				// - 1.
				int[] playerIds = DataTableBase<TeamOrderManager, TeamOrderData>.Instance.Get(o - 1).GetOrder();

				for(int i=1; i<=4; i++){

					int playerId  = playerIds[i - 1];
					TeamMemberData teamMember = DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Get(playerId);
					if(teamMember == null){
						continue;
					
					}

					// 変更がなければ次の選手
					if(playerConditions.ContainsKey(playerId) && playerConditions[playerId] == teamMember.cond){
						continue;
					}

					// 調子取得
					PlayerConditionData condition = DataTableBase<PlayerConditionMaster, PlayerConditionData>.Instance.GetByCondition(teamMember.cond);
					Image conditionImage = memberConObj.Find("PanelOrder" + o + "/PanelPlayer" + i + "/Condition").GetComponent<Image>();

					// 調子画像
					if(condition.display_rank == "絶不調"){
						conditionImage.sprite = Resources.Load<Sprite>("Sprite/Conditions/condition1");
					}else if(condition.display_rank == "不調"){
						conditionImage.sprite = Resources.Load<Sprite>("Sprite/Conditions/condition2");
					}else if(condition.display_rank == "普通"){
						conditionImage.sprite = Resources.Load<Sprite>("Sprite/Conditions/condition3");
					}else if(condition.display_rank == "好調"){
						conditionImage.sprite = Resources.Load<Sprite>("Sprite/Conditions/condition4");
					}else if(condition.display_rank == "絶好調"){
						conditionImage.sprite = Resources.Load<Sprite>("Sprite/Conditions/condition5");
					}

					PlayerConditionButton PlayerConditionButtonObj = memberConObj.Find("PanelOrder" + o + "/PanelPlayer" + i + "/PlayerConditionButton").GetComponent<PlayerConditionButton>();
					PlayerConditionButtonObj.SetPlayer(teamMember.Player);

					isUpdate = true;

				}
			}

			// The cache is written in a second pass only after a change; members with no data are
			// skipped in both passes.
			if(isUpdate){
				// 今回の更新を反映
				for(int o=1; o<=2; o++){
					
					int[] playerIds = DataTableBase<TeamOrderManager, TeamOrderData>.Instance.Get(o - 1).GetOrder();
					
					for(int i=1; i<=4; i++){
						
						int playerId  = playerIds[i - 1];
						TeamMemberData teamMember = DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Get(playerId);
						if(teamMember == null){
							continue;
						}
						
						playerConditions[playerId] = teamMember.cond;
						
					}
				}
				
			}
			
			// Waits one frame per pass; the loop has no exit.
			yield return null;
		}
    }

	/// <summary>
	/// A positive orient (rightward flick) moves toward order 1 and a negative one toward order 2.
	/// Zero, or a move past either end, does nothing.
	/// </summary>
	IEnumerator ChangeViewOrder (int orient) {

		if(0 < orient && currOrder == 1){
			yield break;
		}
		if(orient < 0 && currOrder == 2){
			yield break;
		}
		if(orient == 0){
			yield break;
		}

        // Between positions, for example at currOffset = -0.3 × distBetweenOrder, (int)(-0.3) is 0
        // and srcOrder is 1. The request is then dropped if it heads toward srcOrder while
        // currOrder already equals it, or heads away while currOrder differs.
        if( currOffset % distBetweenOrder != 0 ){

            int srcOrder = Mathf.Abs( (int)(currOffset / distBetweenOrder) ) + 1;

            if( currOrder == srcOrder && 0 < orient ){
                yield break;
            }else if( currOrder != srcOrder && orient < 0){
                yield break;
            }

        }

        // Taking a new id ends any earlier slide at its next frame, so a reversal continues from
        // the current offset.
        int currFlickId = ++flickId;

        int signOrder = (0 < orient)? -1 : 1;
        int signOffset = (0 < orient)? 1 : -1;

        currOrder += signOrder;
        float nextOffset = ( (1 - currOrder) * distBetweenOrder );

        // For example, a distBetweenOrder of 800 moves the panels 80 units per frame.
        float deltaOffset = distBetweenOrder * 2 * changeViewRate;

        while( currOffset != nextOffset && currFlickId == flickId){

            // The last step is clamped so currOffset lands exactly on nextOffset and the loop's !=
            // test can end.
            if( Mathf.Abs(nextOffset - currOffset) < deltaOffset ){
                deltaOffset = Mathf.Abs(nextOffset - currOffset);
            }

            for(int odIdx = 1; odIdx <= 2; odIdx ++){                
			    RectTransform panelOrder = GameObject.Find("PanelOrder" + odIdx).GetComponent<RectTransform>();
            
				panelOrder.Translate( signOffset * deltaOffset , 0 , 0);
                
            }

            currOffset += signOffset * deltaOffset;
            
            yield return 0;
        }

		// The deck switch sprites are refreshed only after the slide ends or a newer slide takes
		// over.
		MemberSwitch(currOrder);
	}

	public void MemberSwitch(int order){
		GameObject PanelSwitcher = GameObject.Find("PanelSwitcher");
		Image buttonDeck1 = PanelSwitcher.transform.FindChild("ButtonDeck1").GetComponent<Image>();
		Image buttonDeck2 = PanelSwitcher.transform.FindChild("ButtonDeck2").GetComponent<Image>();

		for (var i = 1; i <= 2; i++) {
			Image orderSW = PanelSwitcher.transform.FindChild("OrderSW" + i).GetComponent<Image>();
			if(i == currOrder) {
				orderSW.sprite = switchOn;
				if( i == 1 ) {
					buttonDeck1.sprite = switch1On;
					buttonDeck2.sprite = switch2Off;
				} else {
					buttonDeck1.sprite = switch1Off;
					buttonDeck2.sprite = switch2On;
				}
			} else {
				orderSW.sprite = switchOff;
			}
		}
	}

    /// <summary>
    /// A press starts a flick only when it falls within goView's vertical range; its horizontal
    /// position is not checked.
    /// </summary>
    private void BeginFlick(Vector2 beginPos){

        RectTransform rt = goView.GetComponent<RectTransform>();
        Vector3 worldPos = new Vector3(beginPos.x, beginPos.y);
        Vector3 localPos = rt.worldToLocalMatrix.MultiplyPoint(worldPos);

        if( rt.rect.yMin <= localPos.y && localPos.y <= rt.rect.yMax ){
            flickStart = beginPos;
            flickEnd = flickStart;
        }
    }

    private void judgeFlick(Vector2 endPos){

        // Releases count only while the stageDetailPanel child is active.
        if( !transform.FindChild("stageDetailPanel").gameObject.activeSelf ){
            return;
        }

        if( flickStart.Equals(Vector2.zero) ){
            return;
        }

        // The minimum flick distance scales with screen height; at a height of 1920 the integer
        // steps give 1920/16 = 120, ×9 = 1080, /40 = 27 pixels.
        distFlickMin = Screen.height / 16 * 9 / 40;

        flickEnd = endPos;

        int diffX = (int)(flickEnd.x - flickStart.x);

        if( distFlickMin <= Mathf.Abs(diffX) ){
            StartCoroutine(ChangeViewOrder(diffX));
        }

        // Both points are reset so that a later release without a new press is ignored.
        flickStart = Vector2.zero;
        flickEnd = Vector2.zero;

    }

	public void MoveOrder(int orient) {
		StartCoroutine(ChangeViewOrder(orient));
	}

    /// <summary>
    /// The index is 0-based, and the slot j == index + 1 is highlighted in both orders; for
    /// example, index 2 highlights PanelPlayer3.
    /// </summary>
    public void SelectPlayer(int selectedPlayerIndex){
			
			Transform memberConObj = GameObject.Find( "MaskPanel" ).transform;
			this.selectedPlayerIndex = selectedPlayerIndex;
			
			Vector4 btnOnColor = new Vector4(1f, 1f, 1f, 1f);
			Vector4 btnGrayColor = new Vector4(0.5f, 0.5f, 0.5f, 1f);
			for(int i = 1; i <= 2; i++){
				for(int j = 1; j <= 4; j++){
					if(j == selectedPlayerIndex + 1){
						memberConObj.FindChild("PanelOrder" + i + "/PanelPlayer" + j + "/Image").GetComponent<RawImage>().color = btnOnColor;
					}else{
						memberConObj.FindChild("PanelOrder" + i + "/PanelPlayer" + j + "/Image").GetComponent<RawImage>().color = btnGrayColor;
					}
				}
			}

	}
	/// <summary>
	/// Asks the server to spend the given stamina points and then resyncs the user's status before
	/// returning.
	/// </summary>
	public IEnumerator spendLife(int point){
        WebAPI webApi = WebAPI.Instance;
        string spendLifePoint = point.ToString();

        JsonData param = new JsonData();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
        param["spend_life_point"] = spendLifePoint;

        yield return StartCoroutine(webApi.RequestApi("spendUserLife", param, false));
        JsonData getData = webApi.GetObject();
        yield return UserManager.Instance.SyncUserStatus();
    }
	
    public void StartGameButton(){
        AudioManager.Instance.PlayOK();
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame(){
        
		// Too little stamina opens the stamina message and returns before the start flag is set,
		// so the button stays usable.
		if(UserManager.UserStatus.stamina_curr < stage.stamina) {
			SceneManager.LoadScene("StaminaMessageBox", LoadSceneMode.Additive);
			yield break;
		}

        // The flag stops a second press from spending stamina again; nothing here clears it.
        if(beginStartGame){
            yield break;
        }
        beginStartGame = true;
		
        SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
		// Stamina is spent before the batters are chosen and before the Batting scene loads.
		yield return StartCoroutine(spendLife(stage.stamina));

		int[] playerIds = DataTableBase<TeamOrderManager, TeamOrderData>.Instance.Get(currOrder - 1).GetOrder();

		List<TeamMemberData> teamMembers = new List<TeamMemberData>();

		// One-player stages use the selected slot of the shown order. Other stages take the first
		// player_number slots; for example, 3 takes slots 0, 1 and 2.
		if(stage.player_number == 1) {
			int playerId = playerIds[selectedPlayerIndex];
			teamMembers.Add(DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Get(playerId));
		} else {			
			for(int i = 0; i < stage.player_number; i ++) {
				teamMembers.Add(DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Get(playerIds[i]));
			}
		}

        BattingQuest battingQuest = new BattingQuest();
		battingQuest.SetStage(stage);
        battingQuest.SetPitcher(stage.NpcPitcher);
		battingQuest.SetBatters(teamMembers.ToArray());
        // The rate stays 1.0 unless UseStrategyBoard stored a board's rate.
        battingQuest.SetStrategyBoard(useStrategyBoard);
		// The quest reaches the Batting scene through the static SystemManager.battingBase, which
		// is set before the scene loads.
		SystemManager.battingBase = battingQuest;

		SceneManager.LoadScene("Batting");
    }

	public void OpenConditionDetailPanel(PlayerData player) {

		ConditionDetailPanel panel = transform.Find("ConditionDetailPanel").GetComponent<ConditionDetailPanel>();
		panel.SetPlayer(player);
		panel.gameObject.SetActive(true);

	}

	public void OpenBonusMissionDetailPanel() {

		BonusMissionDetailPanel panel = transform.Find("BonusMissionDetailPanel").GetComponent<BonusMissionDetailPanel>();
		panel.SetMission();
		panel.gameObject.SetActive(true);

	}

	public void OpenBoardDetailPanel() {

		// These item ids match the ones in BoardDetailPanel. An item the user
		// does not hold counts as 0.
		boardOn = DataTableBase<UserItemManager, UserItemData>.Instance.Get((int)ItemData.ItemID.STRATEGY_BOARD_1_5);
		boardTw = DataTableBase<UserItemManager, UserItemData>.Instance.Get((int)ItemData.ItemID.STRATEGY_BOARD_2);
		boardTh = DataTableBase<UserItemManager, UserItemData>.Instance.Get((int)ItemData.ItemID.STRATEGY_BOARD_3);
		int boardOnAmount = boardOn != null ? boardOn.amount : 0;
		int boardTwAmount = boardTw != null ? boardTw.amount : 0;
		int boardThAmount = boardTh != null ? boardTh.amount : 0;
		BoardDetailPanel boardDetailPanel = transform.Find("BoardDetailPanel").GetComponent<BoardDetailPanel>();
		boardDetailPanel.InitBoards(boardOnAmount, boardTwAmount, boardThAmount);

		EventManager.Instance.NextPanel(strategyBoardPanel, true, true);

	}

	public void UseStrategyBoard(int item) {
		AudioManager.Instance.PlayOK ();
		ItemData.ItemID itemId = (ItemData.ItemID)item;
		// If no board of this kind is held, the rate and the open panel are left unchanged.
		if (DataTableBase<UserItemManager, UserItemData>.Instance.GetAmount(itemId) <= 0) {
			return;
		}
		float strategyRate = 1.0f;
		if (itemId == ItemData.ItemID.STRATEGY_BOARD_1_5) {
			strategyRate = 1.5f;
		} else if (itemId == ItemData.ItemID.STRATEGY_BOARD_2) {
			strategyRate = 2.0f;
		} else if (itemId == ItemData.ItemID.STRATEGY_BOARD_3) {
			strategyRate = 3.0f;
		} else {
			return;
		}
		this.useStrategyBoard = strategyRate;
		this.useStrategyBoardText.text = strategyRate + "倍";
		// Called only after the rate and its label are stored.
		EventManager.Instance.Back();
	}
}
