/*
 * Asset of vp, object and water texture arrays that SceneInfo turns into materials.
 */
using UnityEngine;

public class SceneOverlay : ScriptableObject {
	public Texture[] vp_textureAy;
	public Texture[] obj_textureAy;
	public Texture[] wat_textureAy;

	public SceneOverlay() {
	}
}
