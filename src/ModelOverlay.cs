/*
 * Asset data only: a shader, a base texture, overlay textures and Vector2 origins.
 */
using UnityEngine;

public class ModelOverlay : ScriptableObject
{
    public Shader shader;

    public Texture basetexture;
    public Texture[] ovtexture;
    public Vector2[] ovorigin;
}
