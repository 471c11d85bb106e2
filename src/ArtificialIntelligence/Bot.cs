/*
 * The bot: a Fighter steered by the AI. MainCommander on the same object decides where to go and
 * calls FindPathToPoint; the path's waypoints are then walked one by one in FixedUpdate, jumping
 * to those above the chest. The Fire and Melee commands aim with AimAt: while aimed, GunController
 * fires the held gun and, unarmed, MeleeCon and Knuckle punch; StopAim lets go.
 */
using System;
using ArtificialIntelligence.Commands;
using Person;
using UnityEngine;

namespace ArtificialIntelligence
{
    internal class Bot : Fighter
    {
        #region Variables
        public BotTargeting targeting;
        public BotSight sight;
        public Path.Grid grid;
        internal MainCommander commander;

        /// <summary>
        /// A waypoint is reached once the chest is this close to it sideways (and not far below it).
        /// </summary>
        [Header("Path")]
        [SerializeField] internal float waypointReach = 1f;
        /// <summary>
        /// A waypoint this much higher than the chest is jumped to.
        /// </summary>
        [SerializeField] internal float jumpHeight = 1.5f;

        private Vector3[] path;
        private int waypointIndex;
        #endregion

        /// <summary>
        /// Raised when the path finder finds no way to the point asked for.
        /// </summary>
        internal event Action onPathFindFailureEvent;

        /// <summary>
        /// The gun in the bot's hands, or null.
        /// </summary>
        internal GunController botGun
        {
            get { return gunPos.gunRB != null ? gunPos.gunRB.GetComponent<GunController>() : null; }
        }

        #region MonoBehaviourCallbacks
        protected override void Awake()
        {
            base.Awake();
            bot = this;
            // The bot's own AI parts, whatever the level's loading filled in; the grid is the level's.
            targeting = GetComponent<BotTargeting>();
            sight = GetComponent<BotSight>();
            commander = GetComponent<MainCommander>();
            if (grid == null)
            {
                grid = FindObjectOfType<Path.Grid>();
            }
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            if (path == null || !CanSteer())
            {
                return;
            }

            Vector2 toWaypoint = (Vector2)path[waypointIndex] - ChestRB().position;
            if (Mathf.Abs(toWaypoint.x) <= waypointReach && toWaypoint.y <= jumpHeight)
            {
                waypointIndex++;
                if (waypointIndex >= path.Length)
                {
                    path = null;
                    return;
                }

                toWaypoint = (Vector2)path[waypointIndex] - ChestRB().position;
            }

            float x = Mathf.Abs(toWaypoint.x) > waypointReach ? Mathf.Sign(toWaypoint.x) : 0f;
            Move(new Vector2(x, Mathf.Clamp(toWaypoint.y, -1f, 1f)));
            if (toWaypoint.y > jumpHeight)
            {
                Jump();
            }
        }
        #endregion

        #region AI
        internal bool IsBotHasGun()
        {
            return gunPos.hasGun;
        }

        /// <summary>
        /// Asks the path finder for a way from here to point; a found path replaces the one being
        /// walked.
        /// </summary>
        internal void FindPathToPoint(Vector3 point)
        {
            new PathFindCommand(this, point, OnPathFound, null);
        }

        private void OnPathFound(Vector3[] waypoints, bool success)
        {
            if (!success)
            {
                onPathFindFailureEvent?.Invoke();
                return;
            }

            path = waypoints != null && waypoints.Length > 0 ? waypoints : null;
            waypointIndex = 0;
        }

        /// <summary>
        /// Points the gun (unarmed: the fists) at point; GunController fires and Knuckle punches
        /// while the aim holds.
        /// </summary>
        internal void AimAt(Vector3 point)
        {
            Vector2 from = gunPos.gunRB != null ? gunPos.gunRB.position : ChestRB().position;
            gunPos.BotJoystick(((Vector2)point - from).normalized);
        }

        internal void StopAim()
        {
            gunPos.BotJoystick(Vector2.zero);
        }

        /// <summary>
        /// A dead bot walks no further and lowers its aim, so its fists rest.
        /// </summary>
        protected override void OnDeath()
        {
            path = null;
            StopAim();
        }
        #endregion
    }
}
