/*
 * Reads two JSON text resources and replaces GameDataUtils' static collections with new ones. The
 * level file is an array of levels, each an array of one-key slot objects; from it come the tube
 * contents and, for each level, a list of false flags, one per distinct colour. The config object
 * supplies colours, water colours, earnings, units, language texts, and ball and tube skins, whose
 * meshes and materials are loaded from Resources. A missing resource or key, or a value of another
 * shape, throws from inside Load after the fields before it have already been replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJson;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Assets.Scripts.Config
{
    /// <summary>
    /// Fills GameDataUtils from Resources/Configs with fresh collections: the levels from jsonText,
    /// everything else from config.
    /// </summary>
    public class ConfigLoader
    {
        public static void Load()
        {
            GameDataUtils.battleList = new List<List<string>>();
            GameDataUtils.levelFinishBattleCount = new List<List<bool>>();
            // Each element of the top-level array must be an array, or the cast throws.
            foreach (JsonArray level in DBManager.DeserializeObjectJsonArray("Configs/jsonText"))
            {
                // Each slot is a one-key object, {"text0": id} .. {"text3": id}, bottom slot first.
                List<string> slots = level.Cast<JsonObject>().Select(slot => slot.Values.First().ToString()).ToList();
                // The level number is the index in battleList, and it is the same index in
                // levelFinishBattleCount.
                GameDataUtils.battleList.Add(slots);
                // One entry a colour, so the level ends when that many tubes hold one colour each.
                int colorCount = slots.Where(id => id != "-1").Distinct().Count();
                // For slots "1", "1", "2", "-1" there are two distinct colours, so the level gets
                // [false, false].
                GameDataUtils.levelFinishBattleCount.Add(new List<bool>(new bool[colorCount]));
            }

            // The config is parsed directly here, not through DBManager, because its top level is
            // an object and not an array.
            JsonObject config = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(Resources.Load<TextAsset>("Configs/config").text);
            GameDataUtils.colorDic = ((JsonObject)config["color"]).ToDictionary(p => p.Key, p => (string)p.Value);
            JsonArray water = (JsonArray)config["waterColor"];
            // The array index becomes the key, so ["A", "B"] gives {0: "A", 1: "B"}.
            GameDataUtils.allWaterColor = Enumerable.Range(0, water.Count).ToDictionary(i => i, i => (string)water[i]);
            // Convert.ToInt32 takes the parsed long or double; a double is rounded to the nearest
            // even integer, so 2.5 gives 2.
            GameDataUtils.earnMoney = ((JsonObject)config["earnMoney"]).ToDictionary(p => p.Key, p => Convert.ToInt32(p.Value));
            // Every element must be a string, or the cast throws while the list is built.
            GameDataUtils.companyUnitLst = ((JsonArray)config["unit"]).Cast<string>().ToList();
            GameDataUtils._languageInfor = new LanguageInfor();
            foreach (KeyValuePair<string, object> text in (JsonObject)config["language"])
            {
                GameDataUtils._languageInfor.UnitStr2.Add(text.Key, ((JsonObject)text.Value).ToDictionary(p => p.Key, p => (string)p.Value));
            }

            // A skin's "locked" flag goes into the unlock lists as it is: true means still locked.
            GameDataUtils.allBallMesh = new List<Mesh>();
            GameDataUtils.allBallRotation = new List<BallRotation>();
            GameDataUtils.allBallUnlock = new List<bool>();
            foreach (JsonObject ball in (JsonArray)config["ball"])
            {
                // Resources.Load gives null for a missing mesh, so the lists stay aligned with the
                // config order.
                GameDataUtils.allBallMesh.Add(Resources.Load<Mesh>((string)ball["mesh"]));
                GameDataUtils.allBallRotation.Add(new BallRotation { ballEularAngle = ToVector3(ball["rotation"]) });
                // The value must be a JSON boolean, or the unboxing cast throws.
                GameDataUtils.allBallUnlock.Add((bool)ball["locked"]);
            }
            GameDataUtils.allBattleMesh = new List<BattleMeshData>();
            GameDataUtils.allBattleUnlock = new List<bool>();
            foreach (JsonObject battle in (JsonArray)config["battle"])
            {
                GameDataUtils.allBattleMesh.Add(new BattleMeshData
                {
                    battleMesh = ((JsonArray)battle["battleMesh"]).Select(mesh => Resources.Load<Mesh>((string)mesh)).ToArray(),
                    hasMesh2 = Convert.ToInt32(battle["hasMesh2"]),
                    material_1_Name = Convert.ToInt32(battle["material_1_Name"]),
                    material_2_Name = Convert.ToInt32(battle["material_2_Name"]),
                    color = (string)battle["color"],
                    meshScale = ToVector3(battle["meshScale"])
                });
                GameDataUtils.allBattleUnlock.Add((bool)battle["locked"]);
            }
            // material_1_Name and material_2_Name of each tube skin are indices into this array.
            GameDataUtils.allBattleMaterial = Resources.LoadAll<Material>("battleMaterial");
        }

        private static Vector3 ToVector3(object value)
        {
            float[] v = ((JsonArray)value).Select(Convert.ToSingle).ToArray();
            // Only the first three numbers are read: [0, 90, 0] gives (0, 90, 0), a fourth number
            // is ignored and fewer than three throw.
            return new Vector3(v[0], v[1], v[2]);
        }
    }
}
