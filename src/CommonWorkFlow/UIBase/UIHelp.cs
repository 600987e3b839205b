/*
 * An empty serializable MonoBehaviour that declares no fields or methods of its own.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace CommonWorkFlow.UIBase
{
    [Serializable]
    public class UIHelp : MonoBehaviour
    {
    }
}
