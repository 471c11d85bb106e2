/// <summary>
/// Схемы управления, с которыми сравнивают PlayerGlobalSettings.ControlsType (там хранится InputType).
/// </summary>
public enum ControlsType
{
    /// <summary>
    /// Крестовина: неподвижный полупрозрачный джойстик с кнопками (InputType.joyAndButs).
    /// </summary>
    Cross = InputType.joyAndButs,
    /// <summary>
    /// Стрельба кнопкой, а не правым джойстиком (та же схема InputType.joyAndButs).
    /// </summary>
    Mouse = InputType.joyAndButs
}
