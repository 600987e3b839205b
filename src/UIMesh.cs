using System.Collections.Generic;
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The skin screen: one BallItem per ball skin and per tube skin, and a close button that gives
/// play back.
/// </summary>
public class UIMesh : BaseView
{
    private List<BallItem> ballItems = new List<BallItem>();
    private List<BallItem> battleItems = new List<BallItem>();
    private List<Sprite> battleSprites = new List<Sprite>();

    private void Awake()
    {
        BallItem item = Resources.Load<BallItem>("Prefabs/UI/BallItem");
        for (int i = 0; i < GameDataUtils.allBallMesh.Count; i++)
        {
            ballItems.Add(Instantiate(item));
            ballItems[i].Init(transform.Find("ballContent"), "ball" + i, i, Resources.Load<Sprite>("meshSprite/ball" + i), i, true);
        }
        for (int i = 0; i < GameDataUtils.allBattleMesh.Count; i++)
        {
            battleSprites.Add(Resources.Load<Sprite>("meshSprite/battle" + i));
            battleItems.Add(Instantiate(item));
            battleItems[i].Init(transform.Find("battleContent"), "battle" + i, i, battleSprites[i], i, false);
        }
        transform.Find("close").GetComponent<Button>().onClick.AddListener(() =>
        {
            GameController._instance.m_Pm.CloseCurrentPanel();
            GameController._instance.currentPlayState = PlayState.main;
        });
    }

    /// <summary>
    /// Brings the entries up to date with the unlock flags and the current skins, which the chest
    /// can change while the screen is closed.
    /// </summary>
    public void Init()
    {
        Refresh(ballItems, GameDataUtils.allBallUnlock, GameDataUtils.currentBallMesh);
        Refresh(battleItems, GameDataUtils.allBattleUnlock, GameDataUtils.currentBattleMesh);
    }

    private void Refresh(List<BallItem> items, List<bool> unlock, int current)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (!unlock[i])
            {
                items[i].UnLockMesh();
            }
            if (i == current)
            {
                items[i].UnderBGShow();
            }
            else
            {
                items[i].UnderBGHide();
            }
        }
    }

    /// <summary>
    /// Hides the marker of the current entry of that kind, before another becomes current.
    /// </summary>
    public void SetOldBallHide(bool isBall)
    {
        if (isBall)
        {
            ballItems[GameDataUtils.currentBallMesh].UnderBGHide();
        }
        else
        {
            battleItems[GameDataUtils.currentBattleMesh].UnderBGHide();
        }
    }

    /// <summary>
    /// Unlocks one random still-locked skin of that kind for price and makes it current; with none
    /// locked nothing changes.
    /// </summary>
    public void RandomBall(bool isBall, int price)
    {
        List<bool> unlock = isBall ? GameDataUtils.allBallUnlock : GameDataUtils.allBattleUnlock;
        List<int> locked = new List<int>();
        for (int i = 0; i < unlock.Count; i++)
        {
            if (unlock[i])
            {
                locked.Add(i);
            }
        }
        if (locked.Count == 0)
        {
            return;
        }
        int index = locked[Random.Range(0, locked.Count)];
        unlock[index] = false;
        GameDataUtils.CurrentMoney -= price;
        if (isBall)
        {
            GameDataUtils.currentBallMesh = index;
            CEventMonitor<CEventObj>.DisPatchEvent("ChangeBallMesh");
        }
        else
        {
            GameDataUtils.currentBattleMesh = index;
            CEventMonitor<CEventObj>.DisPatchEvent("ChangeBattleMesh");
        }
        Init();
    }

    public Sprite GetCurrentBattleMesh(int index)
    {
        return battleSprites[index];
    }
}
