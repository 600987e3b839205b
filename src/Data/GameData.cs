using System.Collections.Generic;
using System.Numerics;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// One tube skin: its meshes, whether the second mesh is shown (-1: none), the indices of its two
/// materials in GameDataUtils.allBattleMaterial, its tint as "RRGGBB" and its scale.
/// </summary>
public class BattleMeshData
{
    public Mesh[] battleMesh;
    public int hasMesh2;
    public int material_1_Name;
    public int material_2_Name;
    public string color;
    public Vector3 meshScale;
}

/// <summary>
/// The rotation a ball skin is shown at.
/// </summary>
public class BallRotation
{
    public Vector3 ballEularAngle;
}

/// <summary>
/// Texts by key, then by language ("EN", "CN").
/// </summary>
public class LanguageInfor
{
    public Dictionary<string, Dictionary<string, string>> UnitStr2 = new Dictionary<string, Dictionary<string, string>>();
}

/// <summary>
/// Cost factors by level step (1..9, 10..90, 100..900, 1000..9000, 10000), each scaled by 10^6.
/// </summary>
public class ProductionMathfNew
{
    public Dictionary<int, BigInteger> MathfNub = new Dictionary<int, BigInteger>();
}

public class StatisticsData
{
}
