// Stand-in for the NativeGallery plug-in: a plain stand-in. The "gallery" is the file that the
// environment variable GALLERY_IMAGE names; without it the pick is cancelled.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public delegate void MediaPickCallback(string path);

    public static void GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        string path = Environment.GetEnvironmentVariable("GALLERY_IMAGE");
        callback(File.Exists(path) ? path : null);
    }

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false)
    {
        if (!File.Exists(imagePath)) return null;
        var texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(imagePath));
        return texture;
    }
}
