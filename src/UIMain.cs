/*
 * Drives the main in-game HUD. Awake finds the top-bar widgets and wires their buttons, and Start,
 * after one scheduled delay, launches a tutorial if GameDataUtils.isGuide is set. The tutorial
 * counts a step down from 10 through SetStep and back up through ResetGui. GuidePlay maps that
 * step to which of three scene colliders, named "0", "1" and "2", accepts input and where a
 * blinking finger points, and GuideReset ends the tutorial. The buttons restart the level, switch
 * to the mesh canvas, skip the level after an ad, or toggle the language, all through shared
 * GameDataUtils and GameController state.
 */
using Assets.Scripts.Config;
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using LogicSchedule;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMain : BaseView
{
    Transform top;
    Text levelTitle;
    Text level;
    Button reset;
    Button changeMesh;
    Button skip;
    LPWAsset.LowPolyWaterScript water;
    /// <summary>
    /// Index into GameDataUtils.allWaterColor, picked on each restart and used only to set the
    /// water colour.
    /// </summary>
    int randomNum;
    Image finger;
    Sprite[] fingerSprite;
    /// <summary>
    /// Counts finger frames; its parity picks which of the first two loaded sprites is shown.
    /// </summary>
    int fingerIndex = 0;
    /// <summary>
    /// Filled only by StartGuide, so GuidePlay, StopClick and GuideReset depend on the guide having
    /// started.
    /// </summary>
    BoxCollider[] allBattle;
    Button languageChange;
    /// <summary>
    /// Tutorial step, starting at 10 and read by GuidePlay; values outside 1 to 10 leave the
    /// colliders and the finger as they were.
    /// </summary>
    private int step;

    private void Awake()
    {
        top = this.transform.Find("top");
        levelTitle = top.Find("levelTitle").GetComponent<Text>();
        level = levelTitle.transform.Find("level").GetComponent<Text>();
        reset = top.transform.Find("reset").GetComponent<Button>();
        changeMesh = top.transform.Find("changeMesh").GetComponent<Button>();
        skip = top.transform.Find("skip").GetComponent<Button>();
        // The level is stored zero-based, so a currentLevel of 0 is shown as 1.
        level.text = (GameDataUtils.currentLevel + 1).ToString();
        water = GameObject.Find("water").GetComponent<LPWAsset.LowPolyWaterScript>();
        finger = top.transform.Find("Image").GetComponent<Image>();
        finger.gameObject.SetActive(false);
        // Loads every sprite under the Resources folder Sprite; FingerAni needs at least two of
        // them.
        fingerSprite = Resources.LoadAll<Sprite>("Sprite");
        languageChange = top.transform.Find("language").GetComponent<Button>();
        step = 10;
        ButtonEventAdd();
        SetLanguage();
    }

    private void Start()
    {
        // The guide check runs from the scheduler after a delay of one frame's deltaTime, not
        // inside Start itself.
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            if (GameDataUtils.isGuide)
            {
                StartGuide();
            }
        }, Time.deltaTime, "");
    }

    void StartGuide()
    {
        // Looks up the three tap targets by object name; GuidePlay's cases refer to their order in
        // this array.
        allBattle = new BoxCollider[]{GameObject.Find("0").GetComponent<BoxCollider>(),
        GameObject.Find("1").GetComponent<BoxCollider>(),
        GameObject.Find("2").GetComponent<BoxCollider>()};
        finger.gameObject.SetActive(true);
        changeMesh.gameObject.SetActive(false);
        reset.gameObject.SetActive(false);
        skip.gameObject.SetActive(false);
        languageChange.gameObject.SetActive(false);
        FingerAni();
        GameController._instance.GetUIGift(true).ResetGift();
        GuidePlay();
    }

    public void SetStep()
    {
        step--;
    }
    void FingerAni()
    {
        // Alternates between sprites 0 and 1 and reschedules itself every half second under the
        // key FingerAni, which GuideReset unschedules to stop the loop.
        finger.sprite = fingerSprite[fingerIndex % 2];
        fingerIndex++;
        GameController._instance.mLogicScheduler.Schedule(FingerAni, 0.5f, "FingerAni");
    }

    void SetFingerPos(float x)
    {
        // Only x changes while y and z are kept, so the finger moves sideways between the three
        // targets.
        finger.transform.localPosition = new Vector3(x, finger.transform.localPosition.y, finger.transform.localPosition.z);

    }

    public void GuidePlay()
    {
        // Example: at step 10 only collider 1 is enabled and the finger sits at 11.5. One SetStep
        // gives step 9, which enables only collider 2 with the finger at 201.5. Steps 4 and 1
        // select collider 0 at -177.4.
        switch (step)
        {
            case 2:
            case 6:
            case 8:
            case 10:
                allBattle[0].enabled = false;
                allBattle[1].enabled = true;
                allBattle[2].enabled = false;
                SetFingerPos(11.5f);
                break;
            case 3:
            case 5:
            case 7:
            case 9:
                allBattle[0].enabled = false;
                allBattle[1].enabled = false;
                allBattle[2].enabled = true;
                SetFingerPos(201.5f);
                break;
            case 1:
            case 4:
                allBattle[0].enabled = true;
                allBattle[1].enabled = false;
                allBattle[2].enabled = false;
                SetFingerPos(-177.4f);
                break;
        }

    }

    public void ResetGui()
    {
        step++;
    }

    public void StopClick()
    {
        // Blocks all three targets until GuidePlay or GuideReset enables them again.
        allBattle[0].enabled = false;
        allBattle[1].enabled = false;
        allBattle[2].enabled = false;
    }

    public void GuideReset()
    {
        finger.gameObject.SetActive(false);
        changeMesh.gameObject.SetActive(true);
        reset.gameObject.SetActive(true);
        // Ending the guide also advances currentLevel, so the tutorial counts as one finished
        // level.
        GameDataUtils.isGuide = false;
        GameDataUtils.currentLevel++;
        skip.gameObject.SetActive(true);
        languageChange.gameObject.SetActive(true);
        GameController._instance.mLogicScheduler.UnSchedule("FingerAni");
        allBattle[0].enabled = true;
        allBattle[1].enabled = true;
        allBattle[2].enabled = true;
    }

    private void SetLanguage()
    {
        levelTitle.text = GameDataUtils.GetUnitLanguageStr("level");
    }
    void ButtonEventAdd()
    {
        reset.onClick.AddListener(() =>
        {
            SDKSupervisorDemo.GADesignEvent_NoKey("LevelInterADS_Appear");
            // An interstitial is shown only when the shared countdown has run out, the SDK reports
            // one ready and none playing, and the player is past level index 1. Otherwise the
            // level restarts at once with no ad.
            if (GameController._instance.adsCountDown <= 0 && SDKSupervisorDemo._ins.HasScreenADS && !SDKSupervisorDemo._ins.ADSPlaying && GameDataUtils.currentLevel > 1)
            {
                SDKSupervisorDemo._ins.ShowADS(1, 0, () =>
                 {
                     SDKSupervisorDemo.GADesignEvent_NoKey("LevelInterADS_ADS:1");
                     // The countdown restarts at 10 to space out the next ad, and the restart
                     // steps run only after the ad completes.
                     GameController._instance.adsCountDown = 10;
                     GameController._instance.CountDownADS();
                     // Integer Random.Range excludes its upper bound, so any index of
                     // allWaterColor can be picked; the colour string gets FF appended before it
                     // is parsed.
                     randomNum = UnityEngine.Random.Range(0, GameDataUtils.allWaterColor.Count);
                     water.material.SetColor("_Color", HexColor.HexToColor(GameDataUtils.allWaterColor[randomNum] + "FF"));
                     GameController._instance._ballMove.AllReset();
                     GameController._instance._CreatBattle.BattleCraet();
                 }, null);
            }
            else
            {
                randomNum = UnityEngine.Random.Range(0, GameDataUtils.allWaterColor.Count);
                water.material.SetColor("_Color", HexColor.HexToColor(GameDataUtils.allWaterColor[randomNum] + "FF"));
                GameController._instance._ballMove.AllReset();
                GameController._instance._CreatBattle.BattleCraet();
            }
        });
        changeMesh.onClick.AddListener(() =>
        {
            GameController._instance.currentPlayState = PlayState.canvas;
            GameController._instance.GetUIMesh(false).Init();
        });
        skip.onClick.AddListener(() =>
        {
            SDKSupervisorDemo.GADesignEvent_NoKey("Skip_Click");
            SDKSupervisorDemo._ins.ShowADS(2, 0, () =>
             {
                 SDKSupervisorDemo.GADesignEvent_NoKey("Skip_ADS:2");
                 // The level advances only in the ad's completion callback; the balls are then
                 // cleared and a new layout is built before the label updates.
                 GameDataUtils.currentLevel++;
                 Umeng.GA.StartLevel("Level-" + (GameDataUtils.currentLevel + 1));
                 GameController._instance._ballMove.AllClear();
                 GameController._instance._CreatBattle.BattleCraet();
                 SetLevel();
             }, null);
        });
        languageChange.onClick.AddListener(() =>
        {
            // Any value other than CN switches to CN, so after one click the toggle alternates
            // between only these two codes.
            if (GameDataUtils.CurrentLanguage == "CN")
            {
                GameDataUtils.CurrentLanguage = "EN";
            }
            else
            {
                GameDataUtils.CurrentLanguage = "CN";
            }
            SetLanguage();
        });
    }
    public void SetLevel()
    {
        level.text = (GameDataUtils.currentLevel + 1).ToString();

    }
}
