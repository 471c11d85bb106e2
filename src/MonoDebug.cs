/*
 * Static wrappers around UnityEngine.Debug logging, assertions and line and ray drawing, with
 * optional rich-text styling. Every wrapper checks the per-call ShowDebug argument, then
 * IsMonoDebugOn, which reads a PlayerPrefs flag on each call, and then isEditor before calling
 * Debug. The styled Log overloads and the colour helpers wrap the message in size, colour, italic
 * and bold tags. They clamp the size to 26 and turn each colour channel into a two-digit hex code.
 */
using UnityEngine;


static class MonoDebug
{
    /// <summary>
    /// Holds the result of the most recent PlayerPrefs read made by IsMonoDebugOn; its initial true
    /// is replaced on the first check.
    /// </summary>
    private static bool isOn = true;

    private static bool IsMonoDebugOn()
    {
        // GetInt returns 0 when the "isOn" key is missing, so the flag reads as off until
        // something stores a non-zero value; any non-zero value, such as 1 or 5, reads as on.
        isOn = PlayerPrefs.GetInt("isOn") == 0 ? false : true;

        if (isOn)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns a constant false, so the inner isEditor check in each wrapper below stops the call
    /// before it reaches Debug.
    /// </summary>
    private static bool isEditor()
    {
        return false;
    }

    internal static void Assert(bool condition, bool ShowDebug = true)
    {
        // ShowDebug is tested first, and && short-circuits, so passing false skips the PlayerPrefs
        // read entirely.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.Assert(condition);
    }

    /// <summary>
    /// The params args come after the optional ShowDebug, so a caller who wants format arguments
    /// must pass ShowDebug explicitly, as in AssertFormat(ok, "{0}", true, x); a lone bool after
    /// the format binds to ShowDebug, not to args.
    /// </summary>
    internal static void AssertFormat(bool condition, string format, bool ShowDebug = true, params object[] args)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.AssertFormat(condition, format, args);
    }

    internal static void LogAssertion(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.LogAssertion(message);
    }

    internal static void LogAssertionFormat(string format, bool ShowDebug = true, params object[] args)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.LogAssertionFormat(format, args);
    }

    internal static void Log(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.Log(message);
    }

    internal static void Log(object message, int _size, bool isItalic = false, bool isBold = false,
        bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
        {
            if (isEditor())
            {
                // Sizes above 26 are clamped, so 40 becomes 26; smaller values, including zero or
                // negative ones, pass through unchanged.
                if (_size > 26)
                    _size = 26;
                // Each italic and bold combination picks one of four tag layouts, nested so that
                // the innermost tag closes first.
                if (isItalic && !isBold)
                    Debug.Log("<i><size=" + _size + ">" + message + "</size></i>");
                else if (isBold && !isItalic)
                    Debug.Log("<b><size=" + _size + ">" + message + "</size></b>");
                else if (isItalic && isBold)
                    Debug.Log("<i><b><size=" + _size + ">" + message + "</size></b></i>");
                else Debug.Log("<size=" + _size + ">" + message + "</size>");
            }
        }
    }

    internal static void Log(object message, int _size, Color _color, bool isItalic = false, bool isBold = false,
        bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                if (_size > 26)
                    _size = 26;
                // Each channel from 0 to 1 is scaled to 0..255, truncated by the byte cast and
                // printed as two uppercase hex digits. Color.gray (0.5, 0.5, 0.5) gives 127.5 per
                // channel, which truncates to 127, so the code is #7F7F7F; alpha is ignored.
                var hex = string.Format("#{0:X2}{1:X2}{2:X2}", (byte) (_color.r * 255), (byte) (_color.g * 255),
                    (byte) (_color.b * 255));
                if (isItalic && !isBold)
                    Debug.Log("<i><color=" + hex + "><size=" + _size + ">" + message +
                              "</size></color></i>");
                else if (isBold && !isItalic)
                    Debug.Log("<b><color=" + hex + "><size=" + _size + ">" + message +
                              "</size></color></b>");
                else if (isItalic && isBold)
                    Debug.Log("<i><b><color=" + hex + "><size=" + _size + ">" + message +
                              "</size></color></b></i>");
                else
                    Debug.Log("<size=" + _size + "><color=" + hex + ">" + message +
                              "</color></size>");
            }
    }


    internal static void LogGreen(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                // Color.green (0, 1, 0) becomes #00FF00 through the same channel scaling as the
                // styled overload.
                var c = Color.green;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }


    internal static void LogBlue(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                // Color.blue (0, 0, 1) scales to 0, 0 and 255, giving #0000FF.
                var c = Color.blue;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }

    internal static void LogCyan(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                // Color.cyan (0, 1, 1) gives #00FFFF.
                var c = Color.cyan;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }

    internal static void LogGray(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                // Color.gray and Color.grey hold the same value in Unity, so LogGray and LogGrey
                // print the same colour, #7F7F7F.
                var c = Color.gray;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }

    internal static void LogGrey(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                var c = Color.grey;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }

    internal static void LogMagenta(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                // Color.magenta (1, 0, 1) gives #FF00FF.
                var c = Color.magenta;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }

    internal static void LogWhite(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                // Color.white gives #FFFFFF; its alpha channel is dropped like the others.
                var c = Color.white;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }

    internal static void LogRed(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                // Color.red (1, 0, 0) gives #FF0000.
                var c = Color.red;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }

    internal static void LogYellow(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                var c = Color.yellow;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }

    internal static void LogColor(object message, Color _color, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
            {
                // Arbitrary colours go through the same truncation; for example, (0.2, 0.4, 0.6)
                // scales to 51, 102 and 153, giving #336699.
                var c = _color;
                Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (byte) (c.r * 255),
                    (byte) (c.g * 255), (byte) (c.b * 255), message));
            }
    }

    /// <summary>
    /// The same parameter-order rule as AssertFormat applies: LogFormat("{0}", true, value) logs
    /// the value, while LogFormat("{0}", false) suppresses the call instead of formatting false.
    /// </summary>
    internal static void LogFormat(string format, bool ShowDebug = true, params object[] args)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.LogFormat(format, args);
    }

    internal static void LogError(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.LogError(message);
    }

    internal static void LogErrorFormat(string format, bool ShowDebug = true, params object[] args)
    {
        // A format call with args follows the params rule above, so ShowDebug must be written out
        // whenever args are given.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.LogErrorFormat(format, args);
    }

    internal static void LogWarning(object message, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.LogWarning(message);
    }

    internal static void LogWarningFormat(string format, bool ShowDebug = true, params object[] args)
    {
        // Passes the format and args to Debug.LogWarningFormat unchanged once both gates allow it.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.LogWarningFormat(format, args);
    }

    internal static void LogException(System.Exception exception, bool ShowDebug = true)
    {
        // The exception object is forwarded as is, so Debug.LogException receives its stack trace,
        // not a formatted string.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.LogException(exception);
    }

    /// <summary>
    /// Draws a line from start to end
    /// </summary>
    /// <param name="start">Start of the line</param>
    /// <param name="end">End of the line</param>
    internal static void DrawLine(Vector3 start, Vector3 end, bool ShowDebug = true)
    {
        // The shortest overload forwards only the two points, leaving colour and duration to
        // Debug.DrawLine's own defaults.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.DrawLine(start, end);
    }

    /// <summary>
    /// Draws a line from start to end
    /// </summary>
    /// <param name="start">Start of the line</param>
    /// <param name="end">End of the line</param>
    /// <param name="color">The color of the line</param>
    internal static void DrawLine(Vector3 start, Vector3 end, Color color, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.DrawLine(start, end, color);
    }

    /// <summary>
    /// Draws a line from start to end
    /// </summary>
    /// <param name="start">Start of the line</param>
    /// <param name="end">End of the line</param>
    /// <param name="color">The color of the line</param>
    /// <param name="duration">The duration of the length</param>
    internal static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool ShowDebug = true)
    {
        // duration is forwarded unchanged, so the line stays for that many seconds once both gates
        // pass.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.DrawLine(start, end, color, duration);
    }

    /// <summary>
    /// Draws a line from start to end
    /// </summary>
    /// <param name="start">Start of the line</param>
    /// <param name="end">End of the line</param>
    /// <param name="color">The color of the line</param>
    /// <param name="duration">The duration of the length</param>
    /// <param name="deapthTest">Is the line should be occluded by other gameObject</param>
    internal static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool deapthTest,
        bool ShowDebug = true)
    {
        // deapthTest is forwarded as the depthTest argument of Debug.DrawLine.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.DrawLine(start, end, color, duration, deapthTest);
    }

    /// <summary>
    /// Draws a ray starting at start
    /// </summary>
    /// <param name="start">Start of the ray</param>
    /// <param name="dir">Direction and length of the ray</param>
    internal static void DrawRay(Vector3 start, Vector3 dir, bool ShowDebug = true)
    {
        // The ray ends at start + dir, so scaling dir lengthens the drawn ray.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.DrawRay(start, dir);
    }

    /// <summary>
    /// Draws a ray starting at start
    /// </summary>
    /// <param name="start">Start of the ray</param>
    /// <param name="dir">Direction and length of the ray</param>
    /// <param name="color">The color of the line</param>
    internal static void DrawRay(Vector3 start, Vector3 dir, Color color, bool ShowDebug = true)
    {
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.DrawRay(start, dir, color);
    }

    /// <summary>
    /// Draws a ray starting at start
    /// </summary>
    /// <param name="start">Start of the ray</param>
    /// <param name="dir">Direction and length of the ray</param>
    /// <param name="color">The color of the line</param>
    /// <param name="duration">The duration of the length</param>
    internal static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool ShowDebug = true)
    {
        // Same forwarding pattern as the DrawLine overload with duration, but the end point comes
        // from dir.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.DrawRay(start, dir, color, duration);
    }

    /// <summary>
    /// Draws a ray starting at start
    /// </summary>
    /// <param name="start">Start of the ray</param>
    /// <param name="dir">Direction and length of the ray</param>
    /// <param name="color">The color of the line</param>
    /// <param name="duration">The duration of the length</param>
    /// <param name="deapthTest">Is the line should be occluded by other gameObject</param>
    internal static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool deapthTest,
        bool ShowDebug = true)
    {
        // deapthTest is forwarded last, matching the longest DrawLine overload.
        if (ShowDebug == true && IsMonoDebugOn() == true)
            if (isEditor())
                Debug.DrawRay(start, dir, color, duration, deapthTest);
    }
}
