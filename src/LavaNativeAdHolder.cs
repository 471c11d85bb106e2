/*
 * Attaches a customization component to each listed button, numbers it by array position and
 * passes on the download flag. It then polls for up to timeOut seconds until any button reports
 * isLoaded, and at that point makes its own background image visible.
 */
using System.IO.Compression;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LavaNativeAdHolder : MonoBehaviour
{
   #region Variables for Customization

   public GameObject[] buttons;
   public float timeOut;
   Image holder;

   public bool download = true;

   #endregion

   public LavaNativeAdHolder()
   {
      AndroidModel.AdInjectLog("xxz   LavaNativeAdHolder::.ctor");
   }

   #region Unity's Methods
   void Start()
   {
      AndroidModel.AdInjectLog("xxz   LavaNativeAdHolder::Start");

      holder = GetComponent<Image>();
      if (holder != null) holder.color = Color.clear;
      for (int i = 0; i < buttons.Length; i++)
      {
         buttons[i].AddComponent<LavaNativeAdButtonCustomization>();

         buttons[i].GetComponent<LavaNativeAdButtonCustomization>().index = i;
         buttons[i].GetComponent<LavaNativeAdButtonCustomization>().download = download;
      }
      StartCoroutine("CheckIfLoaded");
   }

   IEnumerator CheckIfLoaded()
   {
      AndroidModel.AdInjectLog("xxz   LavaNativeAdHolder::CheckIfLoaded");

      float currentTime = 0f;

      // currentTime adds up frame durations, so a timeOut of 3 gives about three seconds of
      // checks, one per frame; if no button loads by then, the holder stays transparent.
      while (currentTime < timeOut)
      {
         currentTime += Time.deltaTime;
         for(int i = 0; i < buttons.Length; i++)
         {
            if (buttons[i].GetComponent<LavaNativeAdButtonCustomization>().isLoaded)
            {
               if (holder != null)
                  holder.color = Color.white;
               StopCoroutine("CheckIfLoaded");
            }
         }
        

         yield return null;
      }

   }

   #endregion
}
