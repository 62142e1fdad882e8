/*
 * Loads the current pitcher from SystemManager.battingBase and builds each pitch for BallManager.
 * Awake fills npcPitcher and player before it writes the pitcher's name, so SetPitcherAbility has
 * to run first. PitchingBallMaking picks a random goal inside the same x and y box the bunt target
 * uses. It chooses a pitch type by weighted random selection and offsets the goal by that type's
 * error vector scaled by its course value. It then writes the pitch's name, its speed, and the
 * target positions into BallManager and the UI.
 */
using UnityEngine.UI;
using UnityEngine;

public class PitcherInfo : MonoBehaviour
{
    [SerializeField] private BallManager ballManager = default;
    [SerializeField] private UIManager uiManager = default;

    public NpcPitcherData npcPitcher;
    public PlayerData player;

    public int pitchingBallType;

    private void Awake()
    {
        SetPitcherAbility();

        uiManager.pitcherNameText.text = player.player_name;
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private  void Update()
    {
    }

    public void SetPitcherAbility()
    {
        npcPitcher = SystemManager.battingBase.GetPitcher();
        player = npcPitcher.Player;
        }

    public void PitchingBallMaking()
    {
        ballManager.pitchingGoalPos = new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(0.4f, 1.2f), BallManager.HOMEBASE_POSZ);
        int[] courses = npcPitcher.GetCourses();
        int[] speeds = npcPitcher.GetSpeeds();
        string[] names = npcPitcher.GetNames();
        int[] multiSelect = npcPitcher.GetSelects();

        int sum=0;
        for(int i=0;i<multiSelect.Length;i++)sum+=multiSelect[i];

        // Weighted pick: with weights {50, 30, 20}, the sum is 100. A roll of 65 is not below 50,
        // so the remainder is 15, which is below 30, giving type 1. If the loop finds no match,
        // type 0 is kept.
        int ran=Random.Range(0,sum);
        pitchingBallType=0;
        for(int i=0;i<multiSelect.Length;i++){
            if(ran<multiSelect[i]){
                pitchingBallType=i;
                break;
            }
            ran-=multiSelect[i];
        }

        Vector3 errVec=new Vector3(0,0,0);
        Vector3 dropVec=new Vector3(0,0,0);

        // Types 1 to 5 shift the goal sideways or up. Types 3 and 4 also add 2 to the y of the
        // drop target. Other type indices keep zero offsets.
        switch (pitchingBallType)
        {
            case 0:
                errVec = new Vector3(0, 0, 0);
                dropVec = new Vector3(0, 0, 0);
            break;

            case 1:
                errVec = new Vector3(-0.1f, 0, 0);
                dropVec = new Vector3(0, 0, 0);
            break;

            case 2:
                errVec = new Vector3(0.1f, 0, 0);
                dropVec = new Vector3(0, 0, 0);
            break;

            case 3:
                errVec = new Vector3(-0.1f, 0.1f, 0);
                dropVec = new Vector3(0, 2, 0);
            break;

            case 4:
                errVec = new Vector3(0.1f, 0.1f, 0);
                dropVec = new Vector3(0, 2, 0);
            break;

            case 5:
                errVec = new Vector3(0, 0.1f, 0);
                dropVec = new Vector3(0, 0, 0);
            break;
        }

        uiManager.pitchingBallText.text = names[pitchingBallType];
        // The error vector is scaled by the type's course value. For example, type 3 with a course
        // of 2 moves the goal by (-0.2, 0.2, 0).
        ballManager.pitchingTargetOriginalPos = ballManager.pitchingGoalPos+errVec*courses[pitchingBallType];
        ballManager.pitchingTargetPos = ballManager.pitchingTargetOriginalPos;
        ballManager.dropPitchingTargetPos = ballManager.pitchingTargetPos+dropVec;

        uiManager.pitchingBallText.text+="\n"+(npcPitcher.speed+speeds[pitchingBallType])+"km/h";
        // The shown km/h figure is divided by 5 to get the ball speed, so 140 km/h gives 28.
        ballManager.pitchingBallSpeed = (npcPitcher.speed+speeds[pitchingBallType]) / 5;
    }
}
