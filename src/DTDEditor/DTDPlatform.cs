/*
 * Target platforms numbered 0 to 5, fixed for serialization.
 */
using System;

namespace DTDEditor
{
    [Serializable]
    public enum DTDPlatform : int
    {
        Android = 0,
        iOS = 1,
        MacOS = 2,
        Windows = 3,
        WebGL = 4,
        WinStore = 5
    }
}
