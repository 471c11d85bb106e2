/*
 * Checks whether a bot may shoot a target and reports the outcome through callbacks, all inside
 * the constructor. CanExecute either invokes falseCallback and stops, or Execute passes the target
 * and the bot's gun position to trueCallback. The callback runs synchronously, and the object
 * keeps nothing for later use.
 */
using Ragdoll.Targets;
using System;

namespace ArtificialIntelligence.Commands
{
    class FireCommand
    {
        private GunPosition gunPosition;
        private Bot bot;
        private Target target;

        internal FireCommand(Bot _bot, Target _target, Action<Target, GunPosition> trueCallback, Action falseCallback)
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
            // Fails when the commander uses a custom setup, when the bot has no gun, when the
            // target is out of sight, or when the target's health is zero or less.
            if(bot != null && target != null && gunPosition != null && !bot.commander.useCustomSetup && bot.IsBotHasGun() && bot.sight.IsOnSight(target.transform) && target.TargetHealth() > 0)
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
