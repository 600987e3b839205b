/*
 * Builds one selectable entry in a skin list for either balls or battles, as chosen by the isBall
 * flag. Init looks up child widgets by path and highlights the entry whose index matches the
 * stored current skin. It also wires a click handler that writes the new index into GameDataUtils
 * and dispatches a change event, which CreatBattle listens for to reskin the scene objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CommonWorkFlow;

public class BallItem : MonoBehaviour
{
    Image image;
    Text text;
    Image underBG;
    Button button;

    int itemIndex;
    bool isBall;

    public void Init(Transform parent ,String name, int index,Sprite sprite,int unlockIndex,bool isBall)
    {
        transform.SetParent(parent);
        gameObject.name = name;
        this.isBall = isBall;
        
        // Child paths are fixed; a prefab without BG/ball0, BG/what or Image makes Find return
        // null and the GetComponent call throws.
        image = transform.Find("BG/ball0").GetComponent<Image>();
        text = transform.Find("BG/what").GetComponent<Text>();
        underBG = transform.Find("Image").GetComponent<Image>();

        button = GetComponent<Button>();
        itemIndex = index;
        if (isBall)
        {
            if (itemIndex == GameDataUtils.currentBallMesh)
            {
                underBG.enabled = true;
            }
        }else
        {
            if (itemIndex == GameDataUtils.currentBattleMesh)
            {
                underBG.enabled = true;
            }
        }
        
        image.sprite = sprite;
        // The flag is read from the ball or battle table at unlockIndex, which can differ from
        // index; when the flag is false the sprite is shown and the text hidden.
        if (isBall?!GameDataUtils.allBallUnlock[unlockIndex]:!GameDataUtils.allBattleUnlock[unlockIndex])
        {
            UnLockMesh();
        }

        button.onClick.AddListener(() =>
        {
            // The click is ignored when the flag is true, or when this entry is already
            // highlighted, so clicking the current skin again does not redispatch.
            if (isBall?GameDataUtils.allBallUnlock[unlockIndex]:GameDataUtils.allBattleUnlock[unlockIndex])
            {
                return;
            }
            else
            {             
                if (underBG.enabled)
                {
                    return;
                }
                underBG.enabled = true;

                if (isBall)
                {
                    GameController._instance._UIMesh.SetOldBallHide(isBall);
                    // The new index is stored before the event fires, since listeners read
                    // currentBallMesh while handling it.
                    GameDataUtils.currentBallMesh = itemIndex;
                    CEventMonitor<CEventObj>.DisPatchEvent("ChangeBallMesh");
                    
                }
                else
                {
                    GameController._instance._UIMesh.SetOldBallHide(isBall);
                    GameDataUtils.currentBattleMesh = itemIndex;            
                    CEventMonitor<CEventObj>.DisPatchEvent("ChangeBattleMesh");
                    

                }

            }
            
        });
    }

    public void UnLockMesh()
    {
        text.enabled = false;
        image.gameObject.SetActive(true);
        image.enabled = true;
    }

    public void UnderBGShow()
    {
        underBG.enabled = true;
    }

    public void UnderBGHide()
    {
        underBG.enabled = false;
    }
}
