/*
 * Chartboost enums with fixed values: click error reasons, level kinds, personal-data consent
 * where Unknown is -1 and NoBehavioral is 0, and status bar handling.
 */
namespace ChartboostSDK
{
    public enum CBClickError
    {
        UriInvalid = 0,
        UriUnrecognized = 1,
        AgeGateFailure = 2,
        Internal = 3
    }

    public enum CBLevelType
    {
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA = 2,
        CHARACTER_LEVEL = 3,
        OTHER_SEQUENTIAL = 4,
        OTHER_NONSEQUENTIAL = 5
    }

    public enum CBPIDataUseConsent
    {
        Unknown = -1,
        NoBehavioral = 0,
        YesBehavioral = 1
    }

    public enum CBStatusBarBehavior
    {
        Ignore = 0,
        RespectButtons = 1,
        Respect = 2
    }
}
