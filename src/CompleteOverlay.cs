/*
 * Asset data only: a shader and an array of textures.
 */
using UnityEngine;

public class CompleteOverlay : ScriptableObject
{
    public Shader shader;
    
    public Texture[] usetexture;
}
