/*
 * Runs at most one timed boost per object. A coroutine invokes the action once per physics step
 * for the duration, then destroys the optional object and invokes the end callback. Starting a new
 * boost aborts the running one first, running its cleanup at once. IsBoosted reports whether a
 * boost is active.
 */
using System.Collections;
using UnityEngine;
namespace Ragdoll.Boosts
{
    [DisallowMultipleComponent]
    internal class BoostCounter : MonoBehaviour
    {
        #region Variables
        private Coroutine current;
        private bool isBoostExist;
        private System.Action boostEndCallbackHashed;
        private GameObject objectToDeleteHashed; 
        #endregion

        #region MonoBehaviourCallbacks
        internal void CountBoost(System.Action action, float timeInSeconds, 
        System.Action boostEndCallback, GameObject objectToDelete = null )
        {
            // Aborting first runs the previous boost's callback and deletion before Waiter
            // overwrites the stored fields.
            BoostAborted();
            current = this.StartCoroutine(Waiter(action, timeInSeconds, boostEndCallback, objectToDelete));     
        }

        /// <summary>
        /// The same cleanup serves both an abort and a normal end. It does nothing when no
        /// coroutine is running.
        /// </summary>
        private void BoostAborted()
        {
            if (current != null)
            {
                this.StopCoroutine(current);
                if(objectToDeleteHashed != null)
                {
                    Destroy(objectToDeleteHashed);                    
                }
                boostEndCallbackHashed?.Invoke();
                isBoostExist = false;
                current = null;
            }
        }   

        private IEnumerator Waiter(System.Action action, float timeInseconds, 
        System.Action boostEndCallback, GameObject objectToDelete = null)
        {
            isBoostExist = true;
            boostEndCallbackHashed = boostEndCallback;
            objectToDeleteHashed = objectToDelete;
            float i = 0;       
            // For 1 second at a 0.02 step, the action runs about 51 times, because i starts at 0
            // and the limit is inclusive.
            while(i <= timeInseconds)
            {
                action?.Invoke();
                yield return new WaitForFixedUpdate();
                i += Time.fixedDeltaTime;
            }
            // Waits one more physics step, then ends through BoostAborted. current is still set at
            // that point, so the cleanup runs.
            yield return new WaitForFixedUpdate();
            BoostAborted();                                  
        }   
        #endregion

        #region Methods
        internal bool IsBoosted()
        {
            return isBoostExist;
        }
        #endregion
    }
}
