/*
 * Applies the configured sorting order to a trail renderer once at start.
 */
using UnityEngine;

public class TrailSortingOrder : MonoBehaviour
{
    public TrailRenderer m_TrailRanderer;
    public int m_SortingOrder;

    // Use this for initialization
    private void Start ()
    {
        m_TrailRanderer.sortingOrder = m_SortingOrder;
    }
}
