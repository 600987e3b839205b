/*
 * Builds the board for the current level. It reads the level's slot list from
 * GameDataUtils.battleList, four slots per battle, then resizes the plane, pools that many battle
 * objects and lays them out in one, two or three rows. It then fills the battles with balls
 * colored from GameDataUtils.colorDic. Battles and balls are kept across levels: extra battles are
 * hidden, extra balls destroyed, and materials cached by color. The ChangeBattleMesh and
 * ChangeBallMesh events reuse the same mesh lists to apply the stored current skins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CommonWorkFlow;

public class CreatBattle : MonoBehaviour
{
    private List<CheckBall> allBattle;
    /// <summary>
    /// One entry per child filter of each battle, filled in step with allbattleMeshRen;
    /// SetBattleMesh walks them two at a time, treating i as a battle's first mesh and i + 1 as its
    /// second.
    /// </summary>
    private List<MeshFilter> allBattleMesh;
    private List<MeshRenderer>  allbattleMeshRen;
    private List<MeshRenderer> allBall;
    private List<MeshFilter> allBallMesh;
    private List<Vector3> allBattleDownPos;
    /// <summary>
    /// Material cache: starts with the template loaded in Awake and gains one clone per new ball
    /// color, so balls of one color share a material.
    /// </summary>
    private List<Material> allBallColor;

    private string colorID;
    private int index;

    MeshRenderer mesh;
    /// <summary>
    /// left is the x spacing between neighbouring battles; forward is the row offset on z for
    /// layouts of ten or fewer.
    /// </summary>
    private float left;
    private float forward;
    private Vector3 planeCenter;
    private Vector3 planeSize;

    void Awake()
    {
        // Child "0" is the board plane whose bounds drive row placement in InitBattlePos.
        mesh = transform.Find("0").GetComponent<MeshRenderer>();

        allBattle = new List<CheckBall>();
        allBall = new List<MeshRenderer>();
        allBattleDownPos = new List<Vector3>();
        allBallColor = new List<Material>();
        allBattleMesh = new List<MeshFilter>();
        allbattleMeshRen = new List<MeshRenderer>();
        allBallMesh = new List<MeshFilter>();
        allBallColor.Add(Resources.Load<Material>("ballMaterial/0"));

        CEventMonitor<CEventObj>.AddKeyEventListener("ChangeBallMesh", SetBallMesh);
        CEventMonitor<CEventObj>.AddKeyEventListener("ChangeBattleMesh", SetBattleMesh);
    }

    private void Start()
    {
        // Events are dispatched after building so the pooled objects take the stored skins; the
        // listeners were registered in Awake and already run.
        BattleCraet();
        CEventMonitor<CEventObj>.DisPatchEvent("ChangeBattleMesh");
        CEventMonitor<CEventObj>.DisPatchEvent("ChangeBallMesh");
    }

    public List<CheckBall> GetBattle()
    {
        return allBattle;
    }

    public void BattleCraet()
    {

        // Each battle holds four slots, so twelve slot entries give three battles.
        int batCount = GameDataUtils.battleList[GameDataUtils.SetLevel()].Count / 4;
        // Must run before BattleArrange, which reads the z scale set here to pick the row
        // positions.
        InitBattlePos(batCount);
        var res = GameDataUtils.GetRes<CheckBall>("battle/battle", "battle");
        if (allBattle.Count < batCount)
        {
            for (int j = allBattle.Count; j < batCount; j++)
            {
                allBattle.Add(Instantiate(res));           
                // Filters and renderers are paired by the same index k, so the prefab's children
                // must return them in matching order.
                var meshFilters = allBattle[j].GetComponentsInChildren<MeshFilter>();
                var meshRenderers = allBattle[j].GetComponentsInChildren<MeshRenderer>();
                for (int k = 0; k < meshFilters.Length; k++)
                {
                    allBattleMesh.Add(meshFilters[k]);
                    allbattleMeshRen.Add(meshRenderers[k]);
                }
                allBattle[j].name = j.ToString();
            }
        }
        else if (allBattle.Count > batCount)
        {
            // Surplus battles are emptied and hidden, not destroyed, so their entries in the mesh
            // lists stay valid and are reused on a larger level.
            for (int i = allBattle.Count - 1; i >= batCount; i--)
            {
                allBattle[i].Clear();
                allBattle[i].gameObject.SetActive(false);
            }
        }
        for (int k = 0; k < batCount; k++)
        {
            if (!allBattle[k].gameObject.activeInHierarchy)
            {
                allBattle[k].gameObject.SetActive(true);
            }
        }
        // Up to five battles form one row; six to ten form two rows with the odd extra on top,
        // e.g. 7 gives 4 above (indices 0-3) and 3 below centered on index 5 (4-6).
        if (batCount <= 5)
        {
            int middleNum = batCount / 2;
            BattleArrange(batCount % 2 == 0, middleNum, batCount, true);
        }
        else if (batCount <= 10)
        {
            int upBatCount, downBatCount;
            if (batCount % 2 == 0)
            {
                upBatCount = downBatCount = batCount / 2;
            }
            else
            {
                upBatCount = batCount / 2 + 1;
                downBatCount = batCount - upBatCount;
            }
            BattleArrange(upBatCount % 2 == 0, upBatCount / 2, upBatCount, true);
            // For the lower row, middleNum is offset by upBatCount and min stops the leftward loop
            // at upBatCount, so it does not overwrite the top row.
            BattleArrange(downBatCount % 2 == 0, downBatCount / 2 + upBatCount, batCount, false, upBatCount);
            
        }
        else
        {
            // Over ten battles, the top row takes 0 to middleNum - 3, the middle row five centered
            // on middleNum, the bottom row the rest. For 12: middleNum 6, top 0-3, middle 4-8,
            // bottom 9-11 centered on 10. For 13 the bottom row has four (9-12), so its center
            // index shifts by 3.
            int middleNum = batCount / 2;
            int topHalfMax = middleNum - 2;
            int bottomHalfMin = middleNum + 2;

            BattleArrange(false, middleNum, middleNum + 3, false, middleNum - 2, true);
            BattleArrange(topHalfMax % 2 == 0, topHalfMax / 2, topHalfMax, true);
            BattleArrange((batCount - 1 - bottomHalfMin) % 2 == 0, bottomHalfMin + (batCount >= 13 ? 3 : 2), batCount, false, bottomHalfMin + 1);
        }
        
        // Reskins any new battles before the controller collects the list; SetChildPos must follow
        // positioning, since it caches world drop positions.
        CEventMonitor<CEventObj>.DisPatchEvent("ChangeBattleMesh");
        GameController._instance._ballMove.GetAllBattle();
        SetChildPos();
        CreatBall(batCount * 4);
        
    }

    /// <summary>
    /// Places allBattle[min..currentBattleCount-1] in a row centered on x = 0 at height 2.71. An
    /// odd row puts middleNum at 0 and steps by left (1.96); an even row uses half gaps, so four
    /// battles sit at -2.94, -0.98, 0.98 and 2.94.
    /// </summary>
    private void BattleArrange(bool isHalf,int middleNum,int currentBattleCount,bool isUp,int min=0,bool isMiddle = false)
    {
        float tempZ;
        // A plane z scale under 3 means ten or fewer battles, placed at plus or minus forward; the
        // larger board uses fixed z values for its top, middle and bottom rows.
        if (transform.localScale.z < 3)
        {
            if (!isUp)
            {
                tempZ = -forward;
            }
            else
            {
                tempZ = forward;
            }
        }
        else
        {
            if (isMiddle)
            {
                tempZ = 2.7f;
            }
            else if (isUp)
            {
                tempZ = 9.2f;
            }
            else
            {
                tempZ = -3.6f;
            }
        }
        float gap;
        if (isHalf)
        {
            gap = left / 2;
        }
        else
        {
            gap = left;
        }
        if (isHalf)
        {
            for (int i = middleNum; i < currentBattleCount; i++)
            {
                allBattle[i].transform.position = new Vector3(gap * (i - middleNum + 1) + gap * (i - middleNum), 2.71f, tempZ);

            }
            for (int i = middleNum - 1; i >= min; i--)
            {
                allBattle[i].transform.position = new Vector3(-gap * (middleNum - i) - gap * (middleNum - i - 1), 2.71f, tempZ);
            }
        }
        else
        {
            allBattle[middleNum].transform.position = new Vector3(0, 2.71f, tempZ);
            for (int i = middleNum + 1; i < currentBattleCount; i++)
            {
                allBattle[i].transform.position = new Vector3(gap * (i - middleNum), 2.71f, tempZ);
            }
            for (int i = middleNum - 1; i >= min; i--)
            {
                allBattle[i].transform.position = new Vector3(-gap * (middleNum - i), 2.71f, tempZ);
            }
        }
    }

    private void InitBattlePos(int currentBattleCount)
    {
        if (currentBattleCount <= 10)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, 2f);
        }
        else
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 3f);
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, 3.2f);
        }
        // Bounds are read after the scale change so planeCenter reflects the resized plane.
        planeCenter = mesh.bounds.center;
        planeSize = mesh.bounds.size;
        left = 1.96f;

        // A single row sits at the plane's center z; two rows sit at z = 2.9 and -2.9.
        if (currentBattleCount <= 5)
        {
            forward =planeCenter.z;
        }
        else
        {
            forward = 2.9f;

        }
    }

    /// <summary>
    /// Caches each battle's drop point by battle index, inactive pooled ones included; CreatBall
    /// reads entry k / 4 for slot k.
    /// </summary>
    private void SetChildPos()
    {
        if (allBattleDownPos.Count > 0)
        {
            allBattleDownPos.Clear();
        }
        for (int i = 0; i < allBattle.Count; i++)
        {
            allBattleDownPos.Add(allBattle[i].GetDownPos());
        }
    }

    /// <summary>
    /// The argument is the slot count, battles times four. Each slot holding any string other than
    /// "-1" becomes one ball, and balls are renamed 0, 1, 2 and so on in slot order; RemoveBallList
    /// later receives these names.
    /// </summary>
    private void CreatBall(int currentBattleCount)
    {
        var res = GameDataUtils.GetRes<GameObject>("battle/ball", "ball");
        MeshRenderer ball = res.GetComponentInChildren<MeshRenderer>();

        index = 0;
        int ballNum = 0;
        for (int i = 0; i < currentBattleCount; i++)
        {
            if (GameDataUtils.battleList[GameDataUtils.SetLevel()][i] != "-1")
            {
                ballNum++;
            }
        }
        
        if (allBall.Count < ballNum)
        {
            // A ball is instantiated only while the pool is short of ballNum, and pooled balls are
            // reused first, so index never runs past the list.
            for (int k = 0; k < currentBattleCount; k++)
            {
                if (GameDataUtils.battleList[GameDataUtils.SetLevel()][k] != "-1")
                {
                    if (allBall.Count < ballNum)
                    {                     
                        allBall.Add(Instantiate(ball) );
                        allBallMesh.Add(allBall[allBall.Count - 1].GetComponent<MeshFilter>());
                    }

                    allBall[index].name = index.ToString();
                    // Slot k lies in battle k / 4 at 0.8 units per level, e.g. k = 6 goes to
                    // battle 1 at drop y + 1.6.
                    allBall[index].transform.position = new Vector3(allBattleDownPos[k / 4].x, allBattleDownPos[k / 4].y + 0.8f * (k % 4), allBattleDownPos[k / 4].z);
                   
                    // Looks for a cached material with the slot's color (hex plus "FF" alpha); if
                    // none matches by the last entry, it clones that entry, recolors it and
                    // appends it, so each color is built once.
                    for (int n = 0; n < allBallColor.Count; n++)
                    {          
                        colorID = GameDataUtils.battleList[GameDataUtils.SetLevel()][k];
                        if (allBallColor[n].color == HexColor.HexToColor(GameDataUtils.colorDic[colorID] + "FF"))
                        {
                            allBall[index].sharedMaterial = allBallColor[n];
                            break;
                        }
                        else if (n == allBallColor.Count - 1)
                        {
                            allBallColor.Add(new Material(allBallColor[n]));
                            allBallColor[n + 1].color = HexColor.HexToColor(GameDataUtils.colorDic[colorID] + "FF");
                            allBall[index].sharedMaterial = allBallColor[n + 1];                            
                            break;
                        }
                    }
                    // SetBallParent parents the ball under its battle and records its BallMove and
                    // color there.
                    allBattle[k / 4].SetBallParent(allBall[index]);
                    index++;
                }
            }
        }
        else if (allBall.Count >= ballNum)
        {
            // Excess balls are taken from the end, unregistered from the controller by name, then
            // destroyed, keeping allBall and allBallMesh in step.
            for (int k = allBall.Count - 1; k >= ballNum ; k--)
            {
                GameController._instance._ballMove.RemoveBallList(allBall[k].gameObject.name);
                Destroy(allBall[k].gameObject);
                allBall.RemoveAt(k);
                allBallMesh.RemoveAt(k);
            }
            for (int k = 0; k < currentBattleCount; k++)
            {
                if (GameDataUtils.battleList[GameDataUtils.SetLevel()][k] != "-1")
                {
                    allBall[index].name = index.ToString();
                    allBall[index].transform.position = new Vector3(allBattleDownPos[k / 4].x, allBattleDownPos[k / 4].y + 0.8f * (k % 4), allBattleDownPos[k / 4].z);
                    for (int n = 0; n < allBallColor.Count; n++)
                    {
                        
                        colorID = GameDataUtils.battleList[GameDataUtils.SetLevel()][k];
                        if (allBallColor[n].color == HexColor.HexToColor(GameDataUtils.colorDic[colorID] + "FF"))
                        {
                            allBall[index].sharedMaterial = allBallColor[n];
                            break;
                        }
                        else if (n == allBallColor.Count - 1)
                        {
                            allBallColor.Add(new Material(allBallColor[n]));
                            allBallColor[n + 1].color = HexColor.HexToColor(GameDataUtils.colorDic[colorID] + "FF");
                            allBall[index].sharedMaterial = allBallColor[n + 1];                           
                            
                            break;
                        }
                    }
                    allBattle[k / 4].SetBallParent(allBall[index]);
                    index++;
                }
            }
        }
        // Applies the current ball skin to every pooled ball, including ones just created.
        CEventMonitor<CEventObj>.DisPatchEvent("ChangeBallMesh");
    }

    /// <summary>
    /// Walks the filter list in pairs. When the skin's hasMesh2 is -1 the second part is hidden;
    /// otherwise it gets material_2_Name and the second mesh. Materials named "1" or "2" are tinted
    /// with the skin color at alpha 60/255 for FFFFFF and 121/255 otherwise. Because sharedMaterial
    /// is edited, the tint reaches every renderer that uses that material.
    /// </summary>
    private void SetBattleMesh(String str,CEventObj obj)
    {
        for (int i = 0; i < allBattleMesh.Count; i+=2)
        {
            if (GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].hasMesh2 == -1)
            {
                allBattleMesh[i + 1].gameObject.SetActive(false);
            }
            else
            {
                allBattleMesh[i + 1].gameObject.SetActive(true);
                
                allbattleMeshRen[i + 1].sharedMaterial=(GameDataUtils.allBattleMaterial[GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].material_2_Name]);
                if (allbattleMeshRen[i + 1].sharedMaterial.name == "2" || allbattleMeshRen[i + 1].sharedMaterial.name == "1") 
                {
                   
                    allbattleMeshRen[i + 1].sharedMaterial.color = HexColor.HexToColor(GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].color + "FF");
                    Color temp = allbattleMeshRen[i + 1].sharedMaterial.color;
                    if (GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].color == "FFFFFF")
                    {
                        temp.a = 60f / 255;
                    }
                    else
                    {
                        temp.a = 121f / 255;
                    }
                    
                    allbattleMeshRen[i + 1].sharedMaterial.color = temp;
                }
                allBattleMesh[i + 1].sharedMesh = (GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].battleMesh[1]);
                // Skin 0 keeps zero rotation; every other skin is turned -90 degrees on x.
                if (GameDataUtils.currentBattleMesh != 0)
                {
                    allBattleMesh[i + 1].transform.localEulerAngles = new Vector3(-90, 0, 0);
                    
                }else
                allBattleMesh[i + 1].transform.localEulerAngles = new Vector3(0, 0, 0);
                allBattleMesh[i + 1].transform.localScale = GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].meshScale;
            }
            allBattleMesh[i].sharedMesh = (GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].battleMesh[0]);
            
            allbattleMeshRen[i].sharedMaterial = (GameDataUtils.allBattleMaterial[GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].material_1_Name]);
            if (allbattleMeshRen[i].sharedMaterial.name == "2"|| allbattleMeshRen[i].sharedMaterial.name == "1")
            {
                allbattleMeshRen[i].sharedMaterial.color = HexColor.HexToColor(GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].color + "FF");
                Color temp = allbattleMeshRen[i].sharedMaterial.color;
                if (GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].color =="FFFFFF")
                {
                    temp.a = 60f / 255;
                }
                else
                {
                    temp.a = 121F / 255;
                }
                allbattleMeshRen[i].sharedMaterial.color = temp;
                   
            }
            if (GameDataUtils.currentBattleMesh != 0)
            {
                allBattleMesh[i].transform.localEulerAngles = new Vector3(-90, 0, 0);
            }
            else
            {
                allBattleMesh[i].transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            allBattleMesh[i].transform.localScale = GameDataUtils.allBattleMesh[GameDataUtils.currentBattleMesh].meshScale;
        }
    }

    /// <summary>
    /// Sets every pooled ball's mesh and rotation from the stored ball skin index; materials, which
    /// carry the colors, stay unchanged.
    /// </summary>
    private void SetBallMesh(String str, CEventObj obj)
    {
        for (int i = 0; i < allBallMesh.Count; i++)
        {
            allBallMesh[i].sharedMesh = GameDataUtils.allBallMesh[GameDataUtils.currentBallMesh];
            allBallMesh[i].transform.localEulerAngles = GameDataUtils.allBallRotation[GameDataUtils.currentBallMesh].ballEularAngle;
        }
    }
}
