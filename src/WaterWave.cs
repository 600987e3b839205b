/*
 * Animates a mesh's vertex heights as a travelling wave. Start caches the mesh's rest vertices,
 * and each Update rebuilds every height from those rest positions plus a sine offset, then writes
 * the array back to the mesh.
 */
using UnityEngine;

public class WaterWave : MonoBehaviour
{
    public float scale = 0.5f;
    public float speed = 1f;
    public bool isMultiply;

    private Mesh mesh;
    /// <summary>
    /// Rest positions. Rebuilding from these each frame keeps offsets from accumulating.
    /// </summary>
    private Vector3[] baseVertex;
    private Vector3[] nowVertex;


    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        baseVertex = mesh.vertices;
        nowVertex = mesh.vertices;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < baseVertex.Length; i++)
        {
            nowVertex[i] = baseVertex[i];
            if (isMultiply)
            {
                // The product of two sines stays within ±scale.
                nowVertex[i].y += Mathf.Sin(Time.time * speed + baseVertex[i].x) * Mathf.Sin(Time.time * speed + baseVertex[i].z) * scale;
            }
            else
            {
                // The sum of two sines can reach ±2·scale. With scale 0.5, that is ±1.
                nowVertex[i].y += Mathf.Sin(Time.time * speed + baseVertex[i].x) * scale + Mathf.Sin(Time.time * speed + baseVertex[i].z) * scale;
            }
        }

        // Assignment is required because mesh.vertices returns a copy, so edits to it do not reach
        // the mesh.
        mesh.vertices = nowVertex;
    }
}
