using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts a named texture on a RawImage: Load takes it from the downloaded resources (RMS),
/// LoadFromResources from the built-in resources, for screens shown before the download. With
/// isShow the image's object is shown once the texture is on it; the callback runs after that,
/// also when the texture is missing.
/// </summary>
public static class TextureManager
{
    public static void Load(string name, RawImage image, bool isShow = false, Action callback = null)
    {
        if (image == null)
            return;

        RMS.LoadEx<Texture2D>(name, obj => Apply(name, obj as Texture, image, isShow, callback));
    }

    public static void LoadFromResources(string name, RawImage image, bool isShow = false, Action callback = null)
    {
        if (image == null)
            return;

        Apply(name, Resources.Load<Texture>(name), image, isShow, callback);
    }

    private static void Apply(string name, Texture texture, RawImage image, bool isShow, Action callback)
    {
        // The screen may have been destroyed while the texture loaded.
        if (image == null)
            return;

        if (texture == null)
            D.warn("TextureManager: texture not found {0}", name);
        else
        {
            image.texture = texture;
            if (isShow)
                image.gameObject.SetActive(true);
        }

        if (callback != null)
            callback();
    }
}
