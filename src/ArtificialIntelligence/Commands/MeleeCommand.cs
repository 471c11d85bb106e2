/*
 * Decides whether a bot may make a melee attack on a target and reports the result through
 * callbacks from the constructor. On failure falseCallback runs; on success trueCallback receives
 * the target and the bot's gun position. It has the same shape as the fire check, but it requires
 * the bot to be unarmed and close.
 */
using Ragdoll.Targets;
using System;
using UnityEngine;

namespace ArtificialIntelligence.Commands
{
    class MeleeCommand
    {
        private GunPosition gunPosition;
        private Bot bot;
        private Target target;

        internal MeleeCommand(Bot _bot, Target _target, Action<Target, GunPosition> trueCallback, Action falseCallback)
        {
            bot = _bot;
            gunPosition = bot.gunPos;
            target = _target;

            if(CanExecute(falseCallback))
            {
                Execute(trueCallback);
            }
        }

        private bool CanExecute(Action callback)
        {
            // The target must be within 4 units: at 3.5 the check passes, and at 4.2 falseCallback
            // runs. It also fails if the bot holds a gun, if the target's health is zero or less,
            // or if the commander uses a custom setup.
            if (bot != null && target != null && gunPosition != null && !bot.IsBotHasGun() && target.TargetHealth() > 0 && !bot.commander.useCustomSetup && Vector3.Distance(bot.transform.position, target.transform.position) <= 4f)
            {
                return true;
            }
            else
            {
                callback();
                return false;
            }
        }

        private void Execute(Action<Target, GunPosition> action)
        {
            action(target, gunPosition);
        }
    }
}
