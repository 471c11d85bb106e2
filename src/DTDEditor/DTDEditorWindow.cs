/*
 * Fixed integer values for the editor's Choise, Analytics and Notifications pages, so serialized
 * numbers keep meaning.
 */
using System;

namespace DTDEditor
{
    [Serializable]
    public enum DTDEditorWindow : int
    {
        Choise = 0,
        Analytics = 1,
        Notifications = 2
    }
}
