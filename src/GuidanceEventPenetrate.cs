/*
 * Lets clicks that land inside the target image's screen rectangle fall through this element to UI
 * beneath, while this element catches clicks anywhere else.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引导事件穿透脚本
/// 用于在引导时允许点击穿透到下层UI
/// </summary>
public class GuidanceEventPenetrate : MonoBehaviour, ICanvasRaycastFilter
{
    private Image _targetImage;

    public Image targetImage
    {
        get => _targetImage;
        set => _targetImage = value;
    }

    public void SetTargetImage(Image target)
    {
        _targetImage = target;
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // With no target set, every raycast counts as a hit here, so nothing passes through.
        if (_targetImage == null)
            return true;

        // 如果点击位置在目标图片范围内，允许穿透；否则禁止穿透
        return !RectTransformUtility.RectangleContainsScreenPoint(_targetImage.rectTransform, sp, eventCamera);
    }
}
