using System;
using UnityEngine;

/// <summary>
/// Эффекты щитов по их виду (LevelSettings.shieldEffects).
/// </summary>
[Serializable]
public class ShieldEffects
{
    /// <summary>
    /// Эффект одного вида щита.
    /// </summary>
    [Serializable]
    public class Effect
    {
        public ShieldType type;
        public GameObject mainEffect;
    }

    public Effect[] effects;

    /// <summary>
    /// Основной эффект первого щита, подходящего под условие; null, если такого нет.
    /// </summary>
    public GameObject GetMainEffect(Predicate<Effect> match)
    {
        Effect effect = Array.Find(effects, match);
        return effect != null ? effect.mainEffect : null;
    }
}
