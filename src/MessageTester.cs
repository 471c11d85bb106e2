/*
 * Writes one sample line through each MonoDebug colour helper at startup, then lines mixing size,
 * italic, bold and colour.
 */
using UnityEngine;

public class MessageTester : MonoBehaviour
{
    /// <summary>
    /// Inspector-set colour for the LogColor sample; black unless changed.
    /// </summary>
    public Color DebugMessageColor = Color.black;

    void Start()
    {
        MonoDebug.LogGreen("The Green Message", true);
        MonoDebug.LogBlue("The Blue Message.", true);
        MonoDebug.LogCyan("The Cyan Message.", true);
        MonoDebug.LogGray("The Gray Message.", true);
        MonoDebug.LogGrey("The Grey Message.", true);
        MonoDebug.LogWhite("The White Message.", true);
        MonoDebug.LogRed("The Red Message.", true);
        MonoDebug.LogMagenta("The Magenta Message.", true);
        MonoDebug.LogYellow("The Yellow Message.", true);
        MonoDebug.LogColor("The Color Message.", DebugMessageColor, true);

		// Sizes step by four from 14 to 26, one per style combination named in each message.
		MonoDebug.Log("The Size only.", 14, false, false, true);
		MonoDebug.Log("The Size and Italic", 18, true, false, true);
		MonoDebug.Log("The Size and Bold", 22, false, true, true);
		MonoDebug.Log("The Size, Italic and Bold", 26, true, true, true);
		MonoDebug.Log("The Size, Color, Italic and Bold", 26, Color.green, true, true, true);
	}
}
