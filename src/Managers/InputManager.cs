using UnityEngine;
using UnityEngine.UI;

namespace Managers
{
    class InputManager : MonoBehaviour
    {
        private InputSelector selector;
        public bool disableControls = false;

        void Start()
        {
            selector = FindObjectOfType<InputSelector>();
        }

        //---get input methods------------------------------------------------------------
        internal Vector2 GunJoystick()
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;

            if (disableControls) { return Vector2.zero; }

            if (controlsType == InputType.floatJoysticks || controlsType == InputType.reversedJoysticks)
            {
                return DualJoystickTouchContoller.Instance.rightJoystick.GetInputDirection();
            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                if (selector.leftJoystick != null)
                {
                    return selector.leftJoystick.GetInputDirNotReset();
                }
                return Vector2.zero;
            }

            return Vector2.zero;
        }

        internal bool Jump()
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
            if (disableControls) { return false; }
            // --- if jump from joystic__
            if ((Input.GetKeyDown(KeyCode.Space)) || (DualJoystickTouchContoller.Instance.jumpButton.GetButtonDown() && controlsType == InputType.reversedJoysticks))
            {
                return true;
            }

            if (controlsType == InputType.floatJoysticks && DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().y > 0.1f
                    && DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x >= -0.5f
                    && DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x <= 0.5f)
            {
                return true;
            }

            // --- else if not floating joysitck (selectable button jump)__
            else if (controlsType == InputType.moveAndShoot)
            {
                return selector.rightSideButton.GetButton();
            }
            else if (controlsType == InputType.joyAndButs)
            {
                return selector.sideJump.GetButton();
            }

            return false;
        }

        internal void MoveToTheRight(out bool rightPressed)
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
            rightPressed = false;
            if (controlsType == InputType.floatJoysticks || controlsType == InputType.reversedJoysticks)
            {
                if (DualJoystickTouchContoller.Instance.leftJoystick != null)
                {
                    rightPressed = (Input.GetKey(KeyCode.RightArrow) || DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x > 0f);
                }
            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                if (selector.leftJoystick != null)
                {
                    rightPressed = (selector.leftJoystick.GetInputDirection().x > 0f);
                }
            }
            if (disableControls) { rightPressed = false; }
        }

        internal void MoveToTheLeft(out bool leftPressed)
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
            leftPressed = false;
            if (controlsType == InputType.floatJoysticks || controlsType == InputType.reversedJoysticks)
            {
                if (DualJoystickTouchContoller.Instance.leftJoystick != null)
                {
                    leftPressed = (Input.GetKey(KeyCode.LeftArrow) || DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x < 0f);
                }
            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                if (selector.leftJoystick != null)
                {
                    leftPressed = (selector.leftJoystick.GetInputDirection().x < 0f);
                }
            }
            if (disableControls) { leftPressed = false; }
        }

        internal float GetHorizontalMovement()
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
            if (disableControls) { return 0f; }
            if (controlsType == InputType.floatJoysticks || controlsType == InputType.reversedJoysticks)
            {
                return DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection().x;
            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                return selector.leftJoystick.GetInputDirection().x;
            }
            return 0f;
        }

        internal Vector2 GetJoystickMovement()
        {
            var controlsType = (InputType)PlayerGlobalSettings.Instance.ControlsType;
            if (disableControls) { return Vector2.zero; }
            if (controlsType == InputType.floatJoysticks || controlsType == InputType.reversedJoysticks)
            {
                return DualJoystickTouchContoller.Instance.leftJoystick.GetInputDirection();
            }
            else if (controlsType == InputType.moveAndShoot || controlsType == InputType.joyAndButs)
            {
                return selector.leftJoystick.GetInputDirection();
            }
            return Vector2.zero;
        }

        internal bool FirePressed()
        {
            if (disableControls) return false;
            return PlayerGlobalSettings.Instance.ControlsType == (int)InputType.joyAndButs && selector.sideFire.GetButton();
        }

        bool IsEditor()
        {
#if UNITY_EDITOR
            return true;
#else
            return false;
#endif
        }
    }
}
