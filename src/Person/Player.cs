/*
 * The hero: a Fighter steered by the InputManager on the same object. Each frame it notes a jump
 * press; each physics step it walks left or right (arrow keys or the move joystick), flies up or
 * down with the joystick while a jetpack or anti-gravity carries it, and jumps. Aiming, firing and
 * punching are GunPosition's, GunController's and Knuckle's, which read the same InputManager.
 * Online only the owner's copy reads input; the other copy follows the network.
 */
using Managers;
using Photon.Pun;
using UnityEngine;

namespace Person
{
    internal class Player : Fighter
    {
        #region Variables
        /// <summary>
        /// The hero of this device; a hero sets it when it wakes offline or as its owner, and
        /// MultiplayerManager again when it spawns one.
        /// </summary>
        internal static GameObject LocalPlayerInstance;

        internal InputManager inputManager;
        private bool jumpPressed;
        #endregion

        #region MonoBehaviourCallbacks
        protected override void Awake()
        {
            base.Awake();
            pl = this;
            inputManager = GetComponent<InputManager>();
            if (IsControlledHere())
            {
                LocalPlayerInstance = gameObject;
            }
        }

        private void Update()
        {
            // A press lasts one frame, and physics steps don't come every frame, so it waits here.
            if (IsControlledHere() && inputManager.Jump())
            {
                jumpPressed = true;
            }
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            if (!IsControlledHere())
            {
                return;
            }

            if (CanSteer())
            {
                inputManager.MoveToTheRight(out bool right);
                inputManager.MoveToTheLeft(out bool left);
                float x = right ? 1f : left ? -1f : 0f;
                Move(new Vector2(x, inputManager.GetJoystickMovement().y));
                if (jumpPressed)
                {
                    Jump();
                }
            }

            jumpPressed = false;
        }
        #endregion

        private bool IsControlledHere()
        {
            return !PhotonNetwork.IsConnected || photonView.IsMine;
        }

        /// <summary>
        /// A dead hero takes no more input, so its fists and gun rest.
        /// </summary>
        protected override void OnDeath()
        {
            inputManager.disableControls = true;
        }
    }
}
