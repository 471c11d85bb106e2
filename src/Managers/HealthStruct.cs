using Ragdoll.HealthSystem;

namespace Managers
{
    /// <summary>
    /// Полоска здоровья цели и её Health.
    /// </summary>
    internal struct HealthStruct
    {
        public HealthUI healthUI;
        public Health heathClass;
    }
}
