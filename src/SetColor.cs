/*
 * Editor screen for authoring levels and saving them as JSON. A container count makes that many
 * container images, each with four text slots backed by a four-entry string array set to "-1". A
 * ball count makes colour balls that cycle through seven colour strings. Public statics hold the
 * slot data and the index of the selected container, which NextBattle moves along the row.
 * NextLevel files the current slots under the level number in json and clears the screen, and
 * CreatJson appends every filed level to those loaded at start and writes the file.
 */
using SimpleJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SetColor : MonoBehaviour {

    /// <summary>
    /// Built on Application.dataPath, which in the editor is the project's Assets folder, so the
    /// file lands under Resources/Configs, the same relative path read in Awake.
    /// </summary>
    private static string fullPath;
    /// <summary>
    /// Filed levels keyed by level number; each value maps a container index to its four slot
    /// strings.
    /// </summary>
    public static Dictionary<int, Dictionary<int, string[]>> json = new Dictionary<int, Dictionary<int, string[]>>();
    /// <summary>
    /// Current level's slots by container index, where "-1" marks an empty slot; battleTextDic
    /// holds the Text components showing the same slots.
    /// </summary>
    public static Dictionary<int, string[]> battleDic;
    public static Dictionary<int, Text[]> battleTextDic;
    private static List<Image> allBattle;
    private List<ColorBallItem> allColorBall;
    private Button battleCreatButton;
    private InputField battleInputCount;
    private Button colorCreatButton;
    private InputField colorInputCount;
    private Button next;
    private Button reset;
    private Button creatJson;
    private Button nextBattle;
    private Button resetLevel;
    private Text levelText;
    private string[] color;
    public static int level;
    /// <summary>
    /// Index of the selected container, shown red; it reaches allBattle.Count once the last
    /// container is done.
    /// </summary>
    public static int battleIndex = 0;
    public static int battleTextIndex = 0;
    /// <summary>
    /// Set by NextBattle so ResetCurrentBattle can step back if no slot has been filled since.
    /// </summary>
    public static bool isNextBattle = false;
    private JsonArray jsonData;
    void Awake()
    {
        fullPath = Application.dataPath + "/Resources/Configs/";
        battleDic = new Dictionary<int, string[]>();
        battleTextDic = new Dictionary<int, Text[]>();
        allBattle = new List<Image>();
        allColorBall = new List<ColorBallItem>();
        battleCreatButton = transform.Find("battleButton").GetComponent<Button>();
        battleInputCount = transform.Find("battleInputField").GetComponent<InputField>();
        colorCreatButton = transform.Find("colorButton").GetComponent<Button>();
        colorInputCount = transform.Find("colorInputField").GetComponent<InputField>();
        next = transform.Find("nextButton").GetComponent<Button>();
        reset = transform.Find("resetButton").GetComponent<Button>();
        creatJson = transform.Find("creatJsonButton").GetComponent<Button>();
        nextBattle = transform.Find("nextBattle").GetComponent<Button>();
        levelText = transform.Find("level").GetComponent<Text>();
        jsonData = DBManager.DeserializeObjectJsonArray("Configs/jsonText");
        // The saved array holds one entry per finished level, so the new level is numbered one past
        // its count; an empty file starts at level 1.
        level = jsonData.Count + 1;
        levelText.text = level.ToString();    
        resetLevel = transform.Find("resetLevel").GetComponent<Button>();     
        // Ball i gets entry i % 7, so ball 9 gets entry 2.
        color = new string[7] {"FF0000FF", "FFA500FF", "FFFF00FF", "008000FF", "00FFFFFF", "0000FFFF", "800080FF" };
        ButtonAddEvent();
    }
    private void ButtonAddEvent()
    {
        battleCreatButton.onClick.AddListener(BattleCreat);
        colorCreatButton.onClick.AddListener(ColorCreat);
        next.onClick.AddListener(NextLevel);
        reset.onClick.AddListener(ResetCurrentBattle);
        creatJson.onClick.AddListener(CreatJson);
        nextBattle.onClick.AddListener(NextBattle);
        resetLevel.onClick.AddListener(ResetLevel);
    }
    /// <summary>
    /// Clears the screen for the same level without filing anything, so the level number stays.
    /// </summary>
    private void ResetLevel()
    {
        battleIndex = 0;
        battleTextIndex = 0;
        isNextBattle = false;
        battleDic = new Dictionary<int, string[]>();
        battleTextDic = new Dictionary<int, Text[]>();
        for (int i = 0; i < allBattle.Count; i++)
        {
            Destroy(allBattle[i].gameObject);
        }
        for (int i = 0; i < allColorBall.Count; i++)
        {
            Destroy(allColorBall[i].gameObject);
        }
        levelText.text = level.ToString();
        allBattle.Clear();
        allColorBall.Clear();
        battleInputCount.text = "";
        colorInputCount.text = "";
    }
    private void NextBattle()
    {
        // With three containers battleIndex runs from 0 to 2; the third call takes it to 3, and
        // any further call is refused here.
        if (battleIndex >= battleDic.Count)
        {
            Debug.LogError("当前关卡已设置完毕，请选择下一关卡");
            return;
        }
        allBattle[battleIndex].color = Color.green;
        battleIndex++;
        // Past the last container there is none to mark red.
        SetBattleColoe(true);
        battleTextIndex = 0;
        isNextBattle = true;
    }
    private void CreatJson()
    {
        // Starts from the levels loaded in Awake so previously saved levels are kept.
        JsonArray jsons = new JsonArray();
        jsons.AddRange(jsonData);
        foreach (var item in json)
        {
            // Each level becomes one flat array of slot objects keyed text0 to text3, four per
            // container in the dictionary's order, so two containers give eight objects.
            JsonArray levelSlots = new JsonArray();
            foreach (var battle in item.Value)
            {
                for (int i = 0; i < battle.Value.Length; i++)
                {
                    JsonObject slot = new JsonObject();
                    slot.Add("text" + i, battle.Value[i]);
                    levelSlots.Add(slot);
                }
            }
            jsons.Add(levelSlots);
        }
        // Writes the levels loaded at start followed by every level made in this session.
        File.WriteAllText(fullPath + "jsonText.json", jsons.ToString());
        Debug.Log("write success");
    }
    private void ResetCurrentBattle()
    {
        // Right after NextBattle with no slot filled, the reset applies to the previous container
        // instead of the empty new one; past the last container there is none to whiten.
        if (isNextBattle&& battleTextIndex == 0)
        {
            if (battleIndex < allBattle.Count)
                allBattle[battleIndex].color = Color.white;
            battleIndex--;
            allBattle[battleIndex].color = Color.red;
            isNextBattle = false;
        }
        battleTextIndex = 0;
        // Requires containers to exist, otherwise the key lookup throws. Each slot holding a
        // ball's name resets that ball's click count; balls are matched by name, which ColorCreat
        // sets to their index.
        for (int i = 0; i < battleTextDic[battleIndex].Length; i++)
        {
            if (battleTextDic[battleIndex][i].text == "-1")
                continue;
            for (int z = 0; z < allColorBall.Count; z++)
            {
                if (battleTextDic[battleIndex][i].text == allColorBall[z].name)
                {
                    allColorBall[z].ResetOnClickCount();
                    break;
                }
            }
        }
        for (int i = 0; i < battleDic[battleIndex].Length; i++)
        {
            battleDic[battleIndex][i] = "-1";
        }
        for (int i = 0; i < battleTextDic[battleIndex].Length; i++)
        {
            battleTextDic[battleIndex][i].text = "-1";
        }
    }
    public void NextLevel()
    {
        // Dictionary.Add throws on a repeated key; level is incremented right after, so each call
        // uses a new key.
        json.Add(level, battleDic);
        battleIndex = 0;
        battleTextIndex = 0;
        isNextBattle = false;
        level++;
        // A new dictionary rather than Clear, because json keeps a reference to the one just filed
        // and clearing it would empty that level.
        battleDic = new Dictionary<int, string[]>();
        battleTextDic = new Dictionary<int, Text[]>();
        for (int i = 0; i < allBattle.Count; i++)
        {
            Destroy(allBattle[i].gameObject);
        }
        for (int i = 0; i < allColorBall.Count; i++)
        {
            Destroy(allColorBall[i].gameObject);
        }
        levelText.text = level.ToString();
        allBattle.Clear();
        allColorBall.Clear();
        battleInputCount.text = "";
        colorInputCount.text = "";
    }
    private void ColorCreat()
    {
        // Only an empty field or "0" is refused here. "00" passes the checks and makes no balls,
        // and a digit string too large for int makes int.Parse throw.
        if (colorInputCount.text == "" || colorInputCount.text == "0")
        {
            Debug.LogError("请输入个数且个数不为0");
            colorInputCount.text = "";
            return;
        }
        for (int i = 0; i < colorInputCount.text.Length; i++)
        {
            if (colorInputCount.text[i] < '0' || colorInputCount.text[i] > '9')
            {
                Debug.LogError("请输入0~9");
                colorInputCount.text = "";
                return;
            }
        }
        int amount = int.Parse(colorInputCount.text);
        var colorBall = Resources.Load<ColorBallItem>("colorBall");
        for (int i = 0; i < amount; i++)
        {
            var c = Instantiate<ColorBallItem>(colorBall);
            c.name = i.ToString();
            c.transform.SetParent(transform, false);
            // Each clone is shifted right by its width plus 10 per index; with a width of 80, ball
            // 3 sits 270 further right than ball 0.
            c.transform.position = new Vector3(c.transform.position.x + (c.GetComponent<RectTransform>().sizeDelta.x + 10) * i, c.transform.position.y, c.transform.position.z);
            c.Init(color[i % color.Length]);
            allColorBall.Add(c);
        }
    }
    private void BattleCreat()
    {
        // The containers' keys start at 0, so they are made once per level until it is reset or
        // finished.
        if (battleDic.Count > 0)
        {
            Debug.LogError("当前关卡已创建容器，请先重置关卡");
            return;
        }
        if (battleInputCount.text == "" || battleInputCount.text == "0")
        {
            Debug.LogError("请输入个数且个数不为0");
            battleInputCount.text = "";
            return;
        }
        for (int i = 0; i < battleInputCount.text.Length; i++)
        {
            if (battleInputCount.text[i] < '0' || battleInputCount.text[i] > '9')
            {
                Debug.LogError("请输入0~9");
                battleInputCount.text = "";
                return; 
            }
        }
        int amount = int.Parse(battleInputCount.text);
        var battle = Resources.Load<Image>("battle");
        for (int i = 0; i < amount; i++)
        {
            var c = Instantiate<Image>(battle);
            c.name = i.ToString();
            c.transform.SetParent(transform, false);
            c.transform.position = new Vector3(c.transform.position.x + (c.GetComponent<RectTransform>().sizeDelta.x + 10) * i, c.transform.position.y, c.transform.position.z);
            // Four slots per container, all "-1", matched by the Text children Text0 to Text3.
            battleDic.Add(i, new string[] { "-1" , "-1" , "-1", "-1" });
            battleTextDic.Add(i, new Text[] { c.transform.Find("Text0").GetComponent<Text>(), c.transform.Find("Text1").GetComponent<Text>(), c.transform.Find("Text2").GetComponent<Text>(), c.transform.Find("Text3").GetComponent<Text>() });
            allBattle.Add(c);
        }
        // The first container is selected for filling.
        allBattle[0].color = Color.red;
    }
    /// <summary>
    /// True marks the selected container red only while battleIndex is within range. False marks it
    /// green without that check, so it needs a valid index.
    /// </summary>
    public static void SetBattleColoe(bool isRed)
    {
        if(isRed)
        {
            if (allBattle.Count-1 >= battleIndex)
                allBattle[battleIndex].color = Color.red;
        }
        else
        {
            allBattle[battleIndex].color = Color.green;
        }
    }
}
