/*
 * A MonoBehaviour whose constructor, Start and Update each pass one fixed tag string to
 * AndroidModel.AdInjectLog. It holds no state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Ragdoll.EndlessScroll
{
    public class Item : MonoBehaviour
    {
        public Item()
        {
             AndroidModel.AdInjectLog("xxz   Item::.ctor");
        }

        private void Start()
        {
             AndroidModel.AdInjectLog("xxz   Item::Start");
        }

        private void Update()
        {
             AndroidModel.AdInjectLog("xxz   Item::Update");
        }
    }
}
