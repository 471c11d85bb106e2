/*
 * Requests a path for a bot from its current position to a world point, doing both the check and
 * the request from the constructor. The PathRequest carries trueCallback, which receives a point
 * array and a flag through PathRequestManager.
 */
using System;
using UnityEngine;

using ArtificialIntelligence.Path;

namespace ArtificialIntelligence.Commands
{
    class PathFindCommand
    {
        private Bot bot;
        private Vector3 target;

        internal PathFindCommand(Bot _bot, Vector3 _target, Action<Vector3[], bool> trueCallback, Action falseCallback)
        {
            bot = _bot;
            target = _target;

            if(CanExecute(falseCallback))
            {
                Execute(trueCallback);
            }
        }
 
        private bool CanExecute(Action callback)
        {
            if(bot!= null && target != null)
            {
                return true;
            }
            else
            {
                // Unlike the fire and melee commands, a null falseCallback is allowed here and is
                // simply skipped.
                if(callback != null)
                {
                    callback();
                }
                return false;
            }
        }

        private void Execute(Action<Vector3[], bool> action)
        {
            // The start point is the bot's position at construction, not where it stands when the
            // path is produced.
            PathRequestManager.RequestPath(new PathRequest(bot.transform.position, target, action));
        }
    }
}
