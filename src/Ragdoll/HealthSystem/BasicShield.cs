/*
 * Declares an empty BasicShield in the health namespace that only derives from Shield.
 */
using Photon.Pun;
using Ragdoll.Shields;
using UnityEngine;

namespace Ragdoll.HealthSystem
{
    public class BasicShield : Shield
    {
    }
}
