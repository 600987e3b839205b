/*
 * Resizes a 2D box collider to a RectTransform's rect size once at start, taking any unassigned
 * component from this object.
 */
using UnityEngine;

public class SelfAdaption : MonoBehaviour
{
    public RectTransform _TagetRect;
    public BoxCollider2D _BoxCollider;

    private void Start()
    {
        if (_TagetRect == null)
            _TagetRect = transform.GetComponent<RectTransform>();
        if (_BoxCollider == null)
            _BoxCollider = transform.GetComponent<BoxCollider2D>();

        // Does nothing if either component is still missing.
        if (_TagetRect == null || _BoxCollider == null)
            return;

        _BoxCollider.size = _TagetRect.rect.size;
    }
}
