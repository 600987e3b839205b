using System.Collections.Generic;
using Assets.Scripts.Config;
using CommonWorkFlow.UIBase;
using LogicSchedule;
using UnityEngine;

public enum PlayState
{
    main,
    canvas
}

public enum MoveState
{
    nothing,
    start,
    readyEnd,
    draw,
    drawEnd,
    end
}

/// <summary>
/// Starts the game: loads the configs, begins at the tutorial level (nothing saves progress), finds
/// its parts and opens the main screen. Ticks the scheduler every frame.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController _instance;
    public BallMoveControlle _ballMove;
    public CreatBattle _CreatBattle;
    public UIMain _UIMain;
    public UIMesh _UIMesh;
    public PanelManager m_Pm;
    public LogicScheduler mLogicScheduler;
    public PlayState currentPlayState;
    public int adsCountDown;
    private UIGift _UIGift;

    void Awake()
    {
        _instance = this;
        ConfigLoader.Load();
        GameDataUtils.currentLevel = 0;
        GameDataUtils.isGuide = true;
        mLogicScheduler = new LogicScheduler();
        _ballMove = GetComponent<BallMoveControlle>();
        _CreatBattle = GameObject.Find("board").GetComponent<CreatBattle>();
        m_Pm = PanelManager.instance;
        WindowSwitch.instance.UIPerfabPool = new Dictionary<string, BaseView>();
        _UIMain = m_Pm.OpenPanel<UIMain>("UIMain", "Prefabs/UI/UIMain");
    }

    void Update()
    {
        mLogicScheduler.Update(Time.deltaTime);
    }

    /// <summary>
    /// Lowers adsCountDown by one a second until it reaches 0.
    /// </summary>
    public void CountDownADS()
    {
        mLogicScheduler.Schedule(() =>
        {
            adsCountDown--;
            if (adsCountDown > 0)
            {
                CountDownADS();
            }
        }, 1f, "CountDownADS");
    }

    public UIGift GetUIGift(bool isHide)
    {
        return GetUI(ref _UIGift, "UIGift", isHide);
    }

    public UIMesh GetUIMesh(bool isHide)
    {
        return GetUI(ref _UIMesh, "UIMesh", isHide);
    }

    /// <summary>
    /// isHide false opens the screen; true returns it as it is, made and left hidden the first time.
    /// </summary>
    private T GetUI<T>(ref T view, string name, bool isHide) where T : BaseView
    {
        if (!isHide)
        {
            view = m_Pm.OpenPanel<T>(name, "Prefabs/UI/" + name);
        }
        else if (view == null)
        {
            WindowSwitch.instance.PerOpenWindow<T>(name, "Prefabs/UI/" + name, OpenPanelType.Open_Mul, m_Pm.UITransform);
            view = m_Pm.UITransform.Find(name).GetComponent<T>();
        }
        return view;
    }
}
