// Stand-in for the BetterStreamingAssets plugin: reads files under Application.streamingAssetsPath.
using System.IO;
using UnityEngine;

public static class BetterStreamingAssets
{
    private static string root;

    public static void Initialize()
    {
        root = Application.streamingAssetsPath;
    }

    /// <summary>The bytes of the file at the path relative to StreamingAssets.</summary>
    public static byte[] ReadAllBytes(string path)
    {
        if (root == null)
        {
            Initialize();
        }
        return File.ReadAllBytes(Path.Combine(root, path));
    }
}
