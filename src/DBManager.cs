using SimpleJson;
using UnityEngine;

public class DBManager
{
    /// <summary>
    /// The JSON array held by a text resource, e.g. "Configs/jsonText".
    /// </summary>
    public static JsonArray DeserializeObjectJsonArray(string resourcePath)
    {
        return (JsonArray)SimpleJson.SimpleJson.DeserializeObject(Resources.Load<TextAsset>(resourcePath).text);
    }
}
