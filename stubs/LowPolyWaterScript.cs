// Stand-in for the LowPolyWater asset's water component: its material is its object's renderer
// material, so a colour set on it shows on the water.
using UnityEngine;

namespace LPWAsset
{
    public class LowPolyWaterScript : MonoBehaviour
    {
        public Material material => GetComponent<Renderer>().material;
    }
}
