/*
 * Moves one ball between containers in response to taps and drags, driven frame by frame by the
 * state field. StartMove takes the container being left, detaches the ball and records two of that
 * container's points. Update then lifts the ball to the container's GetStartPos and lets the
 * player either drag it across the X–Z plane or tap a target container. On release or tap, the
 * ball drops into the target, or goes back to its source when the target already holds four or
 * more balls. On landing it passes its MeshRenderer to that container's AddColor and goes idle;
 * every ball shares the static frame count moveTme.
 */
using UnityEngine;

public class BallMove : MonoBehaviour
{
    private MoveState state;
    /// <summary>
    /// Chosen once per drop: true when the ball is sent back to origionBattle because the target
    /// was full.
    /// </summary>
    private bool isReturn;
    /// <summary>
    /// Latches once the ball reaches the first point of a drop. Without it, the descent would be
    /// pulled back toward that point as soon as the ball moved more than 0.03 away from it.
    /// </summary>
    private bool isFinish;
    private BallMove ball;
    private MeshRenderer color;
    private Vector3 startDrawPos;
    private Vector3 endDrawPos;
    private float xDistance;
    private float yDistance;
    /// <summary>
    /// Set from the source container's GetUpperPos in StartMove; it is the final resting point when
    /// the ball is sent back.
    /// </summary>
    private Vector3 origionStartPos;
    /// <summary>
    /// Set from the source container's GetStartPos in StartMove; it is the first point reached when
    /// the ball is sent back.
    /// </summary>
    private Vector3 origionUpPos;
    private float drawStartDistance;
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// The source container after StartMove, replaced by whichever container is tapped or released
    /// over.
    /// </summary>
    private CheckBall battle;
    private CheckBall origionBattle;
    private Vector3 nextStartPos;
    private Vector3 upperPos;
    private bool canMove;
    /// <summary>
    /// True from StartMove until the first end or drawEnd frame, so the drop is set up only once
    /// per move.
    /// </summary>
    private bool NextBall;
    private bool canUpdate;
    /// <summary>
    /// While true, readyEnd and draw first pull the ball to the container's GetStartPos at 1 unit a
    /// frame; pointer movement only moves it after that.
    /// </summary>
    private bool readyDraw;
    private bool isCanRemoveColor;
    /// <summary>
    /// Frame count for one leg of a drop, shared by every ball because it is static. For example,
    /// 0.2 s at a 0.02 s frame gives 10 frames.
    /// </summary>
    private static float moveTme;
    private float moveSpeed;
    private float downSpeed;
    private float speedCut;
    void Awake()
    {
        // Based on the deltaTime of the frame in which Awake runs, so the count follows the frame
        // rate at that moment.
        moveTme = 0.2f / Time.deltaTime;
        ball = this.GetComponent<BallMove>();
        color = this.GetComponent<MeshRenderer>();
        // Registers with the controller so AllClear and AllReset can call ResetState on this ball.
        GameController._instance._ballMove.AddBallList(ball);
        state = MoveState.nothing;
        isFinish = false;
        canMove = false;
        NextBall = true;
        canUpdate = false;
        readyDraw = true;
        isCanRemoveColor = true;
    }
    /// <summary>
    /// 球发生交换后调用
    /// </summary>
    public void ResetState()
    {
        state = MoveState.nothing;
        // The board is rebuilt after this, so a ball reset while lifted takes its colour off again
        // on its next lift.
        isCanRemoveColor = true;
    }

    void Update()
    {
        // In the canvas state no ball reacts to input or keeps moving, since this return also
        // skips the switch.
        if (GameController._instance.currentPlayState == PlayState.canvas)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            startDrawPos = Input.mousePosition;
            endDrawPos = startDrawPos;
            // An idle ball only records the press; returning here also skips the switch, which has
            // nothing to do in this state.
            if (state == MoveState.nothing)
            {
                return;
            }
            // A ball waiting above its container takes a tap on a container as the target and
            // starts the drop. A tap on anything else leaves it waiting.
            if(state == MoveState.readyEnd)
            {
                canMove = true;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The first container in allBattle whose name equals the hit object's name is
                // used.
                if (Physics.Raycast(ray, out hit, 1000) && hit.transform.gameObject.tag == "battle")
                {
                    for (int i = 0; i < GameController._instance._ballMove.allBattle.Count; i++)
                    {
                        if (GameController._instance._ballMove.allBattle[i].name == hit.transform.gameObject.name)
                        {
                            battle = GameController._instance._ballMove.allBattle[i];
                            state = MoveState.end;
                            isFinish = false;
                            break;
                        }
                    }
                }
            }
        }
        if (Input.GetMouseButton(0))
        {
            if (state == MoveState.start || state == MoveState.readyEnd)
            {
                endDrawPos = Input.mousePosition;
                drawStartDistance = Vector3.Distance(endDrawPos, startDrawPos);
                // A press becomes a drag once the pointer is more than 20 pixels from where it was
                // pressed; for example, (100,100) to (115,115) is about 21.2. The start point
                // moves up so the first drag step is measured from here.
                if(drawStartDistance > 20)
                {
                    startDrawPos = endDrawPos;
                    state = MoveState.draw;
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // On release after a drag, the container under the pointer becomes the target. Over
            // nothing, battle keeps the source container set in StartMove, so the ball drops back
            // there.
            if(state == MoveState.draw)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 1000) && hit.transform.gameObject.tag == "battle")
                {
                    for(int i = 0; i< GameController._instance._ballMove.allBattle.Count ; i++)
                    {
                        if(GameController._instance._ballMove.allBattle[i].name == hit.transform.gameObject.name)
                        {
                            battle = GameController._instance._ballMove.allBattle[i];
                            break;
                        }
                    }
                }
                state = MoveState.drawEnd;
            }
        }
        switch (state)
        {
            case MoveState.nothing:
                break;
            case MoveState.start:
                // Lifts the ball at 0.5 units a frame and switches to readyEnd once it is within
                // 0.03.
                if (Vector3.Distance(this.transform.position, battle.GetStartPos()) > 0.03f)
                {
                    this.transform.position = Vector3.MoveTowards(this.transform.position, battle.GetStartPos(), 0.5f);
                }
                else
                {
                    state = MoveState.readyEnd;
                }
                break;
            case MoveState.readyEnd:
                if(readyDraw && (Vector3.Distance(this.transform.position, battle.GetStartPos()) > 0.03f))
                {
                    this.transform.position = Vector3.MoveTowards(this.transform.position, battle.GetStartPos(), 1f);
                }
                else
                {
                    readyDraw = false;
                }
                // Once lifted, the ball follows the pointer each frame: 0.01 world X per pixel
                // across and 0.013 world Z per pixel up, at constant height. A move of 50 px right
                // and 30 px up shifts it 0.5 in X and 0.39 in Z.
                if (Input.GetMouseButton(0) && !readyDraw)
                {
                    endDrawPos = Input.mousePosition;
                    xDistance = (endDrawPos.x - startDrawPos.x) * 0.01f;
                    yDistance = (endDrawPos.y - startDrawPos.y) * 0.013f;
                    this.transform.position = new Vector3(this.transform.position.x + xDistance,
                        this.transform.position.y, this.transform.position.z + yDistance);
                    startDrawPos = endDrawPos;
                }
                break;
            case MoveState.end:
            case MoveState.drawEnd:
                if(NextBall)
                {
                    if(GameDataUtils.isGuide)
                    {
                        GameController._instance._UIMain.StopClick();
                    }                    
                    // A target holding four or more balls counts as full, so the ball is sent back
                    // to its source. In this branch moveTme is whatever static value was last set
                    // by any ball.
                    if (battle.GetBallCount() >= 4)
                    {
                        float distance = Vector3.Distance(this.transform.position, origionUpPos);
                        // The step is sized so the leg takes moveTme frames; for example, 3 units
                        // over 10 frames is 0.3 a frame.
                        moveSpeed = distance / moveTme;
                        distance = Vector3.Distance(origionUpPos, origionStartPos);
                        downSpeed = distance / moveTme;
                        // Because downSpeed × moveTme equals the descent distance, the numerator
                        // cancels and speedCut is zero apart from float rounding. The descent
                        // therefore runs at a constant step.
                        speedCut = ((2 * downSpeed * moveTme) - (2 * distance)) / (moveTme * moveTme);
                        isReturn = true;
                        // Parenting and registration with the container happen before the ball
                        // moves; the colour is handed over only on landing.
                        ball.transform.SetParent(origionBattle.GetParent());
                        origionBattle.AddAllBall(ball);
                    }
                    else
                    {
                        isReturn = false;
                        upperPos = battle.GetUpperPos();
                        nextStartPos = battle.GetStartPos();
                        float distance = Vector3.Distance(this.transform.position, nextStartPos);
                        // A drop after a drag is timed at 0.1 s and a tapped drop at 0.2 s. At a
                        // 0.02 s frame that is 5 or 10 frames.
                        if (state == MoveState.drawEnd)
                        {
                            moveTme = 0.1f / Time.deltaTime;
                        }
                        else
                        {
                            moveTme = 0.2f / Time.deltaTime;
                        }                       
                        moveSpeed = distance / moveTme;
                        distance = Vector3.Distance(nextStartPos, upperPos);
                        downSpeed = distance / moveTme;
                        speedCut = ((2 * downSpeed * moveTme) - (2 * distance)) / (moveTme * moveTme);
                        ball.transform.SetParent(battle.GetParent());
                        battle.AddAllBall(ball);
                    }
                    // Lets the controller accept the next tap on a container while this ball is
                    // still animating.
                    GameController._instance._ballMove.RestartMove();
                    readyDraw = true;
                    NextBall = false;
                    isFinish = false;
                }
                if(isReturn)
                {
                    // First leg: straight to origionUpPos at moveSpeed per frame.
                    if (Vector3.Distance(this.transform.position, origionUpPos) >= 0.03f && !isFinish)
                    {
                        this.transform.position = Vector3.MoveTowards(this.transform.position, origionUpPos, moveSpeed);
                    }
                    else
                    {
                        isFinish = true;
                        if (Vector3.Distance(this.transform.position, origionStartPos) >= 0.03f)
                        {
                            // Second leg: the step is reduced by speedCut × moveTme each frame
                            // before moving.
                            downSpeed -= speedCut * moveTme;
                            this.transform.position = Vector3.MoveTowards(this.transform.position, origionStartPos, downSpeed);
                        }
                        else
                        {
                            // Back in the source container: it gets the colour again, and the ball
                            // goes idle.
                            canUpdate = false;
                            state = MoveState.nothing;
                            origionBattle.AddColor(color);
                            isCanRemoveColor = true;
                            SDKSupervisorDemo._ins.Vibrator();
                        }
                    }
                }
                else
                {
                    if (Vector3.Distance(this.transform.position, nextStartPos) >= 0.03f && !isFinish)
                    {
                        this.transform.position = Vector3.MoveTowards(this.transform.position, nextStartPos, moveSpeed);
                    }
                    else
                    {
                        isFinish = true;
                        if (Vector3.Distance(this.transform.position, upperPos) >= 0.03f)
                        {
                            downSpeed -= speedCut * moveTme;
                            this.transform.position = Vector3.MoveTowards(this.transform.position, upperPos, downSpeed);
                        }
                        else
                        {
                            if(GameDataUtils.isGuide)
                            {
                                // In the guide, dropping back into the source replays the current
                                // guide step; dropping into a different container advances it.
                                if (battle == origionBattle)
                                {                                   
                                        GameController._instance._UIMain.ResetGui();
                                        GameController._instance._UIMain.GuidePlay();
                                   
                                }    
                               else
                                {
                                    GameController._instance._UIMain.SetStep();
                                    GameController._instance._UIMain.GuidePlay();
                                }                           
                            }
                            SDKSupervisorDemo._ins.Vibrator();
                            canUpdate = false;
                            state = MoveState.nothing;
                            // The target takes the colour and then checks whether it is finished.
                            // The flag lets RemoveColor run again on this ball's next lift.
                            battle.AddColor(color);
                            isCanRemoveColor = true;
                            battle.IsBattleFinish();
                        }
                    }
                }
                break;
            case MoveState.draw:
                // Same pull-then-follow as readyEnd, but the state stays draw until the release
                // sets drawEnd.
                if (readyDraw && (Vector3.Distance(this.transform.position, battle.GetStartPos()) > 0.03f))
                {
                    this.transform.position = Vector3.MoveTowards(this.transform.position, battle.GetStartPos(), 1f);
                }
                else
                {
                    readyDraw = false;
                }
                if (Input.GetMouseButton(0))
                {
                    if(!readyDraw)
                    {
                        endDrawPos = Input.mousePosition;
                        xDistance = (endDrawPos.x - startDrawPos.x) * 0.01f;
                        yDistance = (endDrawPos.y - startDrawPos.y) * 0.013f;
                        this.transform.position = new Vector3(this.transform.position.x + xDistance,
                            this.transform.position.y, this.transform.position.z + yDistance);
                        startDrawPos = endDrawPos;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// 开始交换
    /// </summary>
    /// <param name="battle"></param>
    public void StartMove(CheckBall battle)
    {
        // In the guide, lifting a ball advances the guide step.
        if(GameDataUtils.isGuide)
        {
            GameController._instance._UIMain.SetStep();
            GameController._instance._UIMain.GuidePlay();
        }        
        SDKSupervisorDemo._ins.Vibrator();
        isFinish = false;
        NextBall = true;
        this.battle = battle;
        // Kept separately because battle is later replaced by the target.
        origionBattle = this.battle;
        origionUpPos = battle.GetStartPos();
        battle.RemoveAllBall();
        // Guards RemoveColor so a ball lifted again before it has landed doesn't take the colour
        // off twice.
        if(isCanRemoveColor)
        {
            isCanRemoveColor = false;
            battle.RemoveColor();
        }        
        // Detached so moving it in world space is not affected by the container's transform.
        this.transform.SetParent(null);
        origionStartPos = battle.GetUpperPos();
        state = MoveState.start;
    }
}
