using System;
using System.Globalization;
using UnityEngine;

namespace CommonWorkFlow
{
    public enum mAnimationStatue
    {
        PlayForward,
        Stop,
        PlayBack
    }

    public class HexColor
    {
        /// <summary>
        /// "RRGGBBAA", two hex digits a channel; e.g. "FF000080" is red at half alpha.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            float[] channel = new float[4];
            for (int i = 0; i < 4; i++)
            {
                channel[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
            }
            return new Color(channel[0], channel[1], channel[2], channel[3]);
        }
    }
}
