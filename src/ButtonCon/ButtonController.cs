/*
 * Keeps a held flag set by DownState and UpState, and turns it into a one-frame press pulse in
 * Update. frameDelay makes sure the pulse fires only once per press until UpState clears it.
 */
using UnityEngine;

namespace ButtonCon {
	public class ButtonController : MonoBehaviour {

        private bool getButton;
		private bool getButtonDown;
		private bool frameDelay;

		public ButtonController(){
            AndroidModel.AdInjectLog("xxz   ButtonController::.ctor");
		}

		public void DownState(){
            AndroidModel.AdInjectLog("xxz   ButtonController::DownState");
            getButton = true;
		}
		public void UpState(){
            AndroidModel.AdInjectLog("xxz   ButtonController::UpState");
            getButton = false;
			getButtonDown = false;
			frameDelay = false;

		}


		void Update(){
            AndroidModel.AdInjectLog("xxz   ButtonController::Update");
            // First Update after DownState: down and delay both go true. Next Update: down goes
            // false and stays false while the button is held. If UpState runs before any Update,
            // no pulse is ever seen.
            if (getButton == true && frameDelay == false) {
				getButtonDown = true;
				frameDelay = true;
			}else{
				if (frameDelay == true && getButtonDown == true) {
					getButtonDown = false;
				}
			}

		}

		public bool GetButton(){
            AndroidModel.AdInjectLog("xxz   ButtonController::GetButton");
            return getButton;
		}

		public bool GetButtonDown(){
            AndroidModel.AdInjectLog("xxz   ButtonController::GetButtonDown");
            return getButtonDown;

		}
	}
}
