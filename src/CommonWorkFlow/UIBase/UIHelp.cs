using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace CommonWorkFlow.UIBase
{
    [Serializable]
    public class UIHelp : MonoBehaviour
    {
    }
}
