/*
 * Holds the level's containers and balls and turns a tap on a container into that container's
 * StartMove. The startMove flag allows one lift at a time: a tap that hits a tagged object clears
 * it, and BallMove calls RestartMove through GameController when its drop begins.
 * CheckBattleFinish compares the number of single-colour containers with the count configured for
 * the current level. On a match it switches to the canvas state, which halts both this Update and
 * every ball's, then starts the vibrations and the staggered jump animation. After the last jump
 * it schedules the gift screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BallMoveControlle :MonoBehaviour {
    private Ray ray;
    private RaycastHit hit;
    [HideInInspector]
    public List<CheckBall> allBattle;
    /// <summary>
    /// Copy of allBattle filled by GetAllBattle; FinishAni takes one random entry out per call.
    /// </summary>
    private List<CheckBall> tempAllBattle;
    private bool isNextBall;
    private List<bool> currentLevelFinishList;
    private bool startMove;
    private List<BallMove> allBall;
    public ParticleSystem[] barPar;
    [HideInInspector]
    public int vibratorTimes;
    void Awake()
    {
        allBattle = new List<CheckBall>();
        isNextBall = true;
        currentLevelFinishList = new List<bool>();
        tempAllBattle = new List<CheckBall>();
        allBall = new List<BallMove>();
        startMove = true;
    }
    public void ParticlePlay()
    {
        for(int i = 0;i < barPar.Length;i++)
        {
            barPar[i].Play();
        }
    }
    public void AddBallList(BallMove ball)
    {
        allBall.Add(ball);
    }
    public void RemoveBallList(string name)
    {
        // Steps back after RemoveAt, so a ball that shifts into the removed place is checked too.
        for(int i =0;i<allBall.Count;i++)
        {
            if(allBall[i].gameObject.name == name)
            {
                allBall.RemoveAt(i);
                i--;
            }
        }
    }
    /// <summary>
    /// Appends without clearing tempAllBattle; only FinishAni, AllClear and AllReset take entries
    /// out.
    /// </summary>
    public void GetAllBattle()
    {
        allBattle = GameController._instance._CreatBattle.GetBattle();
        for(int i = 0; i< allBattle.Count;i++)
        {
            tempAllBattle.Add(allBattle[i]);
        }
    }
    /// <summary>
    /// 检测当前关卡是否结束
    /// </summary>
    public bool CheckBattleFinish()
    {
        int finishNum = 0;
        for(int i = 0; i< allBattle.Count;i++)
        {
            if(allBattle[i].CheckAllColorSame())
            {
                finishNum++;
            }
        }
        // The level counts as finished only when exactly as many containers are single-coloured as
        // the level's configured list has entries. With three entries, three matching containers
        // pass, while two or four do not.
        if(finishNum != GameDataUtils.levelFinishBattleCount[GameDataUtils.SetLevel()].Count)
        {
            return false;
        }
        GameController._instance.currentPlayState = PlayState.canvas;
        // Counts down in PlayVibrator: this call vibrates and leaves 4, and each scheduled call
        // vibrates and decrements until the count reaches 0 and the key is unscheduled.
        vibratorTimes = 5;
        PlayVibrator();
        FinishAni();
        ParticlePlay();
        return true;
    }
    public void PlayVibrator()
    {
        SDKSupervisorDemo._ins.Vibrator();
        vibratorTimes--;
        if (vibratorTimes > 0)
        {
            GameController._instance.mLogicScheduler.Schedule(PlayVibrator, 0.2f, "PlayVibrator");            
        }
        else
        {
            GameController._instance.mLogicScheduler.UnSchedule("PlayVibrator");
        }
    }
    /// <summary>
    /// 过关动画
    /// </summary>
    private void FinishAni()
    {
        // Needs at least one entry left. Removing the picked entry means each container is picked
        // once; an inactive one is still removed but starts no coroutine.
        int index = UnityEngine.Random.Range(0, tempAllBattle.Count);        
        tempAllBattle[index].setBigJumpPos();
        if(tempAllBattle[index].gameObject.activeInHierarchy)
        {
            StartCoroutine(tempAllBattle[index].BigJump(5));
        }        
        tempAllBattle.RemoveAt(index);
        if(tempAllBattle.Count > 0)
        {
            GameController._instance.mLogicScheduler.Schedule(FinishAni, 0.05f, "FinishAni");
        }
        else
        {
            AllFinish();
        }
    }
    public void AllFinish()
    {
        // After a 1.0 delay the level number goes up, except in the guide, and the gift screen
        // opens.
        GameController._instance.mLogicScheduler.Schedule(delegate
        {
            if (!GameDataUtils.isGuide)
            {
                GameDataUtils.currentLevel++;
            }
            GameController._instance.GetUIGift(false).Init();
        }, 1.0f, "");
    }
    /// <summary>
    /// Unlike AllReset, this leaves the level's finish flags as they are and calls Clear rather
    /// than Reset on each container.
    /// </summary>
    public void AllClear()
    {
        tempAllBattle.Clear();
        for(int i =0;i< allBall.Count;i++)
        {
            allBall[i].ResetState();
        }
        for (int i = 0; i < allBattle.Count; i++)
        {
            allBattle[i].Clear();
        }
        RestartMove();
    }
    public void AllReset()
    {
        tempAllBattle.Clear();
        for (int i = 0; i < allBall.Count; i++)
        {
            allBall[i].ResetState();
        }
        RestartMove();
        // Sets each of the current level's finish flags back to false before every container is
        // reset.
        for (int i = 0; i< GameDataUtils.levelFinishBattleCount[GameDataUtils.SetLevel()].Count;i++)
        {
            GameDataUtils.levelFinishBattleCount[GameDataUtils.SetLevel()][i] = false;
        }
        for (int i = 0; i < allBattle.Count; i++)
        {
            allBattle[i].Reset();
        }        
    }
    void Update()
    {
        if (GameController._instance.currentPlayState == PlayState.canvas)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            // startMove is cleared as soon as a tagged object is hit, even if no name matches.
            // While it is false, the tap that picks a target in BallMove lifts no other container
            // here.
            if(startMove)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 1000) && hit.transform.gameObject.tag == "battle")
                {
                    startMove = false;
                    for(int i = 0; i< allBattle.Count;i++)
                    {
                        if(allBattle[i].name == hit.transform.gameObject.name)
                        {
                            allBattle[i].StartMove();
                            return;
                        }
                    }                                       
                }
            }
        }
      }
    public void RestartMove()
    {
        startMove = true;
    }
}
