/*
 * Defines a callback signature taking an int index and returning nothing.
 */
namespace UnityEngine.UI.Extensions.Managers
{
	internal delegate void OnPlayGame(int index);
}
