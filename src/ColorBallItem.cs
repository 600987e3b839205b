using CommonWorkFlow;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A colour ball of the level-design screen: each click puts its name into the selected tube's
/// next free slot, once per ball of its colour, four in all.
/// </summary>
public class ColorBallItem : MonoBehaviour
{
    private Image image;
    private int onClickCount;

    void Awake()
    {
        image = GetComponent<Image>();
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Init(string color)
    {
        image.color = HexColor.HexToColor(color);
    }

    private void OnClick()
    {
        if (onClickCount >= 4)
        {
            return;
        }
        // Past the last tube there is no entry, and the lookup throws before anything changes.
        SetColor.battleDic[SetColor.battleIndex][SetColor.battleTextIndex] = name;
        SetColor.battleTextDic[SetColor.battleIndex][SetColor.battleTextIndex].text = name;
        onClickCount++;
        SetColor.battleTextIndex++;
        // A full tube turns green and the next one is selected.
        if (SetColor.battleTextIndex >= 4)
        {
            SetColor.SetBattleColoe(false);
            SetColor.battleIndex++;
            SetColor.battleTextIndex = 0;
            SetColor.SetBattleColoe(true);
        }
    }

    /// <summary>
    /// Gives back one use, when a slot holding this ball is cleared.
    /// </summary>
    public void ResetOnClickCount()
    {
        onClickCount--;
    }
}
