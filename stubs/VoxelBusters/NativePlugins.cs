// Stand-in for VoxelBusters Native Plugins (NPBinding's sharing, media library and UI; ShareSheet):
// prints what would be shared or saved; nothing leaves the machine. Its other namespaces named by the
// game (Internal, MediaLibrary, Sharing, ReplayKit): nothing from them is used.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static NativeSharing Sharing { get; } = new NativeSharing();

        public static NativeMediaLibrary MediaLibrary { get; } = new NativeMediaLibrary();

        public static NativeUI UI { get; } = new NativeUI();
    }

    public class NativeSharing
    {
        public void ShowView(ShareSheet shareSheet, Action onFinished)
        {
            Debug.Log("Share sheet: \"" + shareSheet.Text + "\"" + (shareSheet.Image != null ? " with " + shareSheet.Image : ""));
            onFinished?.Invoke();
        }
    }

    public class NativeMediaLibrary
    {
        // Prints the image that would be saved; the callback hears false: no gallery, nothing written.
        public void SaveImageToGallery(Texture2D texture, Action<bool> onCompletion)
        {
            Debug.Log("Media library: would save " + (texture == null ? "no image" : "a " + texture.width + "x" + texture.height + " image") + " to the gallery");
            onCompletion?.Invoke(false);
        }
    }

    public class NativeUI
    {
        // Where an iPad popover points; Android shows no popover, so there is nothing to place.
        public void SetPopoverPointAtLastTouchPosition()
        {
        }
    }

    public class ShareImageUtility
    {
        // What is attached, described for printing.
        internal string Image { get; private set; }

        public void AttachImage(Texture2D texture)
        {
            Image = texture == null ? null : "a " + texture.width + "x" + texture.height + " image";
        }

        public void AttachImageAtPath(string imagePath)
        {
            Image = "the image " + imagePath;
        }
    }

    public class ShareSheet : ShareImageUtility
    {
        public string Text { get; set; }
    }
}

namespace VoxelBusters.NativePlugins.Internal
{
}

namespace VoxelBusters.NativePlugins.MediaLibrary
{
}

namespace VoxelBusters.NativePlugins.Sharing
{
}

namespace VoxelBusters.ReplayKit
{
}
