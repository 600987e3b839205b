/*
 * Tracks one battle that stacks balls as children of its "ball" transform, keeping two lists in
 * step with that hierarchy: the BallMove components and their material colors. Other code reads
 * the drop and entry positions from it, adds or removes entries as balls move, and asks
 * IsBattleFinish to check the stack. Four matching colors make the battle bounce and the
 * controller vibrate. Clear and Reset detach every ball and empty both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckBall : MonoBehaviour
{
    private Transform downPos;
    private Transform startPos;
    private Transform ballChild;
    private List<Color> allBallColor;
    private Vector3 tempPos;
    private List<BallMove> allBall;
    private CheckBall battle;

    private bool isFinish;

    private Vector3 littleJumpPos;
    private Vector3 bigJumpPos;
    private Vector3 origionPos;
    void Awake()
    {
        // Holds this same component, so StartMove can hand the ball a reference to its battle.
        battle = GetComponent<CheckBall>();
        downPos = transform.Find("downPos");
        startPos = transform.Find("startMovePos");
        ballChild = transform.Find("ball");
        allBallColor = new List<Color>();
        allBall = new List<BallMove>();

        isFinish = false;
    }

    public void StartMove()
    {
        // With no stacked balls, control goes back to the controller; otherwise the top ball
        // starts moving. allBall is indexed by childCount - 1, so the list must keep the same
        // order as the child hierarchy.
        if (ballChild.childCount <= 0)
        {
            GameController._instance._ballMove.RestartMove();
        }
        else
        {
            allBall[ballChild.childCount-1].StartMove(battle);
        }
    }

    public void RemoveAllBall()
    {
        // Removes the entry for the current top child; it has to run while that ball is still a
        // child, since the index comes from childCount.
        allBall.RemoveAt(ballChild.childCount - 1);
    }

    public int RemoveColor()
    {
        if (allBallColor.Count>0)
        {
            allBallColor.RemoveAt(allBallColor.Count - 1);
        }
        return allBallColor.Count;
    }
    public int AddColor(MeshRenderer color)
    {
        allBallColor.Add(color.sharedMaterial.color);
        return allBallColor.Count;
    }

    public void AddAllBall(BallMove ball)
    {
        allBall.Add(ball);
    }

    public int GetBallCount()
    {
        return ballChild.childCount;
    }
    public Vector3 GetStartPos()
    {
        return startPos.position;
    }
    public Vector3 GetDownPos()
    {
        return downPos.position;
    }

    public Transform GetParent()
    {
        return ballChild;
    }

    /// <summary>
    /// Returns the next free slot: the top ball's x and z, 0.8 units per ball above downPos. With
    /// two balls and downPos.y = 1 it gives y = 2.6; an empty stack returns downPos itself.
    /// </summary>
    public Vector3 GetUpperPos()
    {
        if (ballChild.childCount > 0)
        {
            tempPos = ballChild.GetChild(ballChild.childCount - 1).position;
            return new Vector3(tempPos.x, downPos.position.y + 0.8f * (ballChild.childCount), tempPos.z);
        }
        else
        {
            return downPos.position;
        }
    }

    public void SetBallParent(MeshRenderer ball)
    {
        ball.transform.SetParent(ballChild);
        allBall.Add(ball.GetComponent<BallMove>());
        allBallColor.Add(ball.sharedMaterial.color);
    }

    public void IsBattleFinish()
    {
        // Fewer than four colors means the stack is not full, so nothing is checked.
        if (allBallColor.Count < 4)
        {
            return;
        }
        // The bounce only plays when the controller's CheckBattleFinish returns false and all four
        // colors match.
        if (!GameController._instance._ballMove.CheckBattleFinish())
        {
            if (CheckAllColorSame())
            {
                littleJumpPos = new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z);
                origionPos = transform.position;
                GameController._instance._ballMove.vibratorTimes = 3;
                GameController._instance._ballMove.PlayVibrator();

                StartCoroutine(LittleJump());
            }
        }
    }

    public bool CheckAllColorSame()
    {
        if (allBallColor.Count < 4)
        {
            return false;
        }
        Color temp = allBallColor[0];
        for (int i = 0; i < allBallColor.Count; i++)
        {
            if (allBallColor[i] != temp)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Moves up 0.2 units and back at 1.5 units per second, stepping each fixed update and stopping
    /// within 0.03 of a target. The pre-decrement test &gt;= 0 makes the default of 2 give three
    /// bounces (2, 1, 0).
    /// </summary>
    IEnumerator LittleJump(int jumpTimes = 2)
    {
        while (Vector3.Distance(transform.position, littleJumpPos) >= 0.03f)
        {
            transform.position = Vector3.MoveTowards(transform.position, littleJumpPos, Time.deltaTime * 1.5f);
            yield return new WaitForFixedUpdate();
        }
        while (Vector3.Distance(transform.position, origionPos) >= 0.03f)
        {
            transform.position = Vector3.MoveTowards(transform.position, origionPos, Time.deltaTime * 1.5f);
            yield return new WaitForFixedUpdate();
        }
        if (--jumpTimes >= 0)
        {          
            StartCoroutine(LittleJump(jumpTimes));
        }
    }

    /// <summary>
    /// Must run before BigJump, which reads the target and return positions set here.
    /// </summary>
    public void setBigJumpPos()
    {
        bigJumpPos = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
        origionPos = transform.position;
    }
    /// <summary>
    /// Same bounce at 0.5 units and twice the speed; with the test &gt; 0 the default of 5 gives
    /// five bounces, after which all coroutines on this component are stopped.
    /// </summary>
    public IEnumerator BigJump(int jumpTimes = 5)
    {
        while (Vector3.Distance(transform.position, bigJumpPos) >= 0.03f)
        {
            transform.position = Vector3.MoveTowards(transform.position, bigJumpPos, Time.deltaTime * 3f);
            yield return new WaitForFixedUpdate();
        }
        while (Vector3.Distance(transform.position, origionPos) >= 0.03f)
        {
            transform.position = Vector3.MoveTowards(transform.position, origionPos, Time.deltaTime * 3f);
            yield return new WaitForFixedUpdate();
        }
        if (--jumpTimes > 0)
        {
            StartCoroutine(BigJump(jumpTimes));
        }
        else
        {
            StopAllCoroutines();
        }
    }
    public void Clear()
    {
        StopAllCoroutines();
        isFinish = false;
        // The child count is saved first and child 0 is detached each pass, because unparenting
        // shrinks childCount and shifts the remaining indices.
        for (int i = ballChild.childCount, j = 0; j < i; j++)
        {
            ballChild.GetChild(0).SetParent(null);
        }

        allBall.Clear();
        allBallColor.Clear();       
    }

    /// <summary>
    /// Unlike Clear, leaves running coroutines alone and hands control back to the controller's
    /// RestartMove.
    /// </summary>
    public void Reset()
    {
        isFinish = false;
        for (int i = ballChild.childCount, j = 0; j < i; j++)
        {
            ballChild.GetChild(0).SetParent(null);
        }
        GameController._instance._ballMove.RestartMove();

        allBall.Clear();
        allBallColor.Clear();
    }
}
