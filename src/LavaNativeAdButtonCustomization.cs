/*
 * Turns one button into a promo that shows a downloaded image and opens a downloaded link. Start
 * builds local and remote paths from index, hides and disables the button, then runs LoadData.
 * When download is set, LoadData refreshes the files over FTP. It shows the button only if both an
 * image sprite and a non-empty link exist, and otherwise deactivates it. LavaNativeAdHolder polls
 * isLoaded to learn that the button is ready.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LavaNativeAdButtonCustomization : MonoBehaviour
{
   #region Variables for Customization

   Button btn;
   Image btnImage;

   string buttonImagePath;
   string buttonStringPath;

   string remoteFileText;
   string remoteFileImage;

   /// <summary>
   /// LavaNativeAdHolder sets this to the button's array position right after AddComponent, before
   /// Start reads it for file names; for example, index 2 gives Image_2.png locally and
   /// ImageAndroid_2.png under the app identifier remotely.
   /// </summary>
   [HideInInspector]
   public int index;

   [HideInInspector]
   public bool isLoaded;

   [HideInInspector]
   public bool download = true;

   // the host the image and the link are downloaded from, and its account (scene values)
   [SerializeField]
   string ftpIP = "ftp://203.0.113.10/";
   [SerializeField]
   string ftpUser;
   [SerializeField]
   string ftpPassword;

   #endregion

   public LavaNativeAdButtonCustomization()
   {
      AndroidModel.AdInjectLog("xxz   LavaNativeAdButtonCustomization::.ctor");
   }

   #region Unity's Methods

   void Start()
   {
      AndroidModel.AdInjectLog("xxz   LavaNativeAdButtonCustomization::Start");

      btn = gameObject.GetComponent<Button>();
      btnImage = GetComponent<Image>();

      buttonImagePath =  Application.persistentDataPath + "/Image_" + index + ".png";
      buttonStringPath =  Application.persistentDataPath + "/Link_" + index + ".txt";
      
      remoteFileImage = Application.identifier + "/ImageAndroid_" + index + ".png";
      remoteFileText =  Application.identifier + "/LinkAndroid_" + index + ".txt";

      btnImage.color = Color.clear;
      btn.interactable = false;
      btnImage.raycastTarget = false;

      StartCoroutine(LoadData());
   }
   #endregion

   #region Button Customization's methods

   IEnumerator LoadData()
   {
      AndroidModel.AdInjectLog("xxz   LavaNativeAdButtonCustomization::LoadData");

      if (download)
      {
         FTP ftp = new FTP(ftpIP, ftpUser, ftpPassword);
         yield return null;
         long lenght;
         if (File.Exists(buttonImagePath))
         {
            lenght = new FileInfo(buttonImagePath).Length;
         }
         else
         {
            lenght = 0L;
         }
         // The image is fetched again only when the server's size differs from the local file's
         // size, and a matching size keeps the cached copy. With no local file and a failed size
         // query, both sizes are 0 and nothing is downloaded.
         if (ftp.GetLenght(remoteFileImage) != lenght)
         {
            if (File.Exists(buttonImagePath))
            {
               File.Delete(buttonImagePath);
            }
            ftp.Download(remoteFileImage, buttonImagePath);
         }
         // The link is downloaded on every run, and OnDestroy deletes it, so it never serves as a
         // cache.
         ftp.Download(remoteFileText, buttonStringPath);
         yield return null;
         ftp = null;
      }
      string url = "";

      if (File.Exists(buttonImagePath))
      {
         var bytes = File.ReadAllBytes(buttonImagePath);
         // LoadImage resizes the 4x4 placeholder texture to the decoded image, so the sprite's
         // Rect uses the image's real width and height.
         var tex = new Texture2D(4, 4, TextureFormat.RGBA32, false);
         tex.LoadImage(bytes);
         var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
         btn.image.sprite = sprite;
      }

      if (File.Exists(buttonStringPath))
      {
         url = File.ReadAllText(buttonStringPath);
         btn.onClick.AddListener(delegate
         {
            AndroidModel.AdInjectLog("xxz   '<>c__DisplayClass10_0'::'<LoadData>b__0'");
            OpenURL(url);
         });
      }

      if (!string.IsNullOrEmpty(url) && btn.image.sprite != null)
      {
         isLoaded = true;
         btnImage.color = Color.white;
         btnImage.raycastTarget = true;
         btn.interactable = true;
      }
      else
      {
         btn.gameObject.SetActive(false);
      }
   }

   void OpenURL(string url)
   {
      AndroidModel.AdInjectLog("xxz   LavaNativeAdButtonCustomization::OpenURL");

      Application.OpenURL(url);
   }

   void OnDestroy()
   {
      AndroidModel.AdInjectLog("xxz   LavaNativeAdButtonCustomization::OnDestroy");

      if (File.Exists(buttonStringPath))
      {
         File.Delete(buttonStringPath);
      }
   }

   #endregion
}
