/*
 * Builds a character texture atlas on the GPU by rendering textured quads with an orthographic
 * camera into a RenderTexture. CombineAtlas takes the base textures and rectangles of up to four
 * parts, scales the rectangles from the layout size to the atlas size, borrows one quad per part
 * from a pool, yields once, renders through AtlasGenerator.PackTexture and then returns quads and
 * elements to their pools. Init must run before CombineAtlas because it creates both pools; Start
 * calls it, and Awake publishes the instance in current and keeps it across scene loads.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 162

public class TsmAtlas:MonoBehaviourEx
{
	const int texture_num=5;
	const int elm_pool_size = 32; 
	public static TsmAtlas current;
	public Camera myCamera;
	public Transform textureModule;
	private ResourceManagement.GameObjectPool modPool = null;
	private ResourceManagement.ObjectPool<OverlayElms> ovElmPool = null;
	
	public class CombineParams
	{
		public int texW,texH;
		public ModelOverlay body;
		public ModelOverlay face;
		public ModelOverlay hair;
		public ModelOverlay weaponR;
		public Rect rcBODY,rcFACE,rcHAIR,rcWP_R;
		/// <summary>
		/// Copies the layout size and, for each part present, the atlas rectangle assigned earlier
		/// by TsmCombine.CombineParams.CalculateRect; rectangles of absent parts keep their
		/// previous values.
		/// </summary>
		public void SetInfo(TsmCombine.CombineParams pams)
		{
			texW=pams.texW;
			texH=pams.texH;
			if (pams.body)
			{
				rcBODY=pams.body.atlasRect;
			}
			if (pams.face)
			{
				rcFACE=pams.face.atlasRect;
			}
			if (pams.hair)
			{
				rcHAIR=pams.hair.atlasRect;
			}
			if (pams.weaponR)
			{
				rcWP_R=pams.weaponR.atlasRect;
			}
		}
	}

	public class OverlayElms
	{
		public UMAUtility.OverlayElement[] Elms;
		public OverlayElms()
		{
			// One element per part index, tagged with its position, so index 0 holds the body
			// through index 3 for the weapon as CombineAtlas fills them.
			this.Elms=new UMAUtility.OverlayElement[texture_num];
			for (int i=0; i<texture_num; ++i)
			{
				this.Elms[i]=new UMAUtility.OverlayElement();
				this.Elms[i].tagID=i;
			}
		}
		public void Clear()
		{
			for (int i=0; i<TsmAtlas.texture_num; ++i)
			{
				this.Elms[i].Clear();
			}
		}
	}

	static Material s_mat=null;
	public static Material packMaterial
	{
		get
		{
			// The base material is created once; each read returns a new copy, which the caller
			// then owns and is responsible for destroying.
			if (s_mat==null)
			{
				Shader s=Shader.Find("UMAUtility/AtlasShaderNew");
				s_mat=new Material(s);
			}
			return UnityEngine.Object.Instantiate(s_mat) as Material;
		}
	}

	public void Init()
	{
		this.modPool=new ResourceManagement.GameObjectPool(this.textureModule.gameObject, new Vector3(0,0,3),Quaternion.identity);
		this.ovElmPool=new ResourceManagement.ObjectPool<OverlayElms>(elm_pool_size, elm_pool_size);
	}

	void Awake()
	{
		TsmAtlas.current=this;
		DontDestroyOnLoad(this.gameObject);
	}

	void Start()
	{
		this.Init();
	}

	public static void PackTexture(UMAUtility.AtlasDefinition atDef, int textureType, Camera renderCamera, Transform[] textureModuleList, RenderTexture destinationTexture)
	{
		for (int i=0; i<atDef.ovDefs.Count; ++i)
		{
			UMAUtility.OverlayDefinition ov=atDef.ovDefs[i];
			Transform o=textureModuleList[i];
			UMAUtility.OverlayElement elm=ov.source;

			// Quads are placed only for the first texture type, so calls for other types reuse
			// that layout. The position turns a region's minimum corner into a quad center
			// relative to the camera's middle: with a crop width of 512 and a region at x 268 of
			// width 244, x = 268 + (244 - 512) * 0.5 = 134, the center 390 minus 256.
			if (textureType==0)
			{
				o.localScale=new Vector3(ov.atlasRegion.width, ov.atlasRegion.height, 1f);
				o.localPosition=new Vector3(
					ov.atlasRegion.xMin+(ov.atlasRegion.width-atDef.cropResolution.x)*0.5f,
					ov.atlasRegion.yMin+(ov.atlasRegion.height-atDef.cropResolution.y)*0.5f,
					3);
			}

			if (elm.textureList[textureType])
			{
				elm.textureList[textureType].filterMode=FilterMode.Point;
				elm.textureList[0].filterMode=FilterMode.Point;
			}

			Material mat=o.GetComponent<Renderer>().sharedMaterial;
			mat.SetColor("_TexUV_ST", elm.TexUV_ST);
			mat.SetTexture("_MainTex", elm.textureList[textureType]);
			mat.SetTexture("_ExtraTex", elm.textureList[0]);
			mat.SetColor("_Color", elm.GetMultiplier(textureType));
			mat.SetColor("_AdditiveColor", elm.GetAdditive(textureType));
			o.gameObject.SetActive(true);
		}
		// Point filtering applies while rendering; afterwards the camera's previous target is
		// restored and the finished texture is switched to trilinear with clamped edges for use on
		// the model.
		destinationTexture.filterMode=FilterMode.Point;
		RenderTexture tmptex=renderCamera.targetTexture;
		renderCamera.targetTexture=destinationTexture;
		renderCamera.Render();
		renderCamera.targetTexture=tmptex;
		for (int i=0; i<atDef.ovDefs.Count; ++i)
		{
			textureModuleList[i].gameObject.SetActive(false);
		}
		destinationTexture.filterMode=FilterMode.Trilinear;
		destinationTexture.wrapMode=TextureWrapMode.Clamp;
	}

	public IEnumerator CombineAtlas(RenderTexture atlas, CombineParams pams)
	{
		var ovElm=this.ovElmPool.New();
		var ovElms=ovElm.Elms;
		var atlasRegion=new Rect[TsmAtlas.texture_num];

		ModelOverlay mov;

		mov=pams.body;
		if (mov!=null)
		{
			ovElms[0].textureList=new Texture2D[1];
			ovElms[0].textureList[0]=mov.basetexture as Texture2D;
			atlasRegion[0]=pams.rcBODY;
		}

		mov=pams.face;
		if (mov!=null)
		{
			ovElms[1].textureList=new Texture2D[1];
			ovElms[1].textureList[0]=mov.basetexture as Texture2D;
			atlasRegion[1]=pams.rcFACE;
		}

		mov=pams.hair;
		if (mov!=null)
		{
			ovElms[2].textureList=new Texture2D[1];
			ovElms[2].textureList[0]=mov.basetexture as Texture2D;
			atlasRegion[2]=pams.rcHAIR;
		}

		mov=pams.weaponR;
		if (mov!=null)
		{
			ovElms[3].textureList=new Texture2D[1];
			ovElms[3].textureList[0]=mov.basetexture as Texture2D;
			atlasRegion[3]=pams.rcWP_R;
		}
		
		//calc for texels
		var atDef=new UMAUtility.AtlasDefinition(atlas.width, atlas.height);
		atDef.texCount=ovElms[0].TextureCount;

		// Rectangles are authored for a texW by texH layout; rendering into a 256-wide atlas from
		// a 512 layout gives a scale of 0.5, so the body range 268..512 becomes 134..256.
		var resXScale=(float)atlas.width/(float)pams.texW;
		var resYScale=(float)atlas.height/(float)pams.texH;
		atDef.resolutionXScale=resXScale;
		atDef.resolutionYScale=resYScale;
		
		for (int i=0; i<ovElms.Length; ++i)
		{
			// Elements without a texture list get no overlay definition and therefore no quad.
			if (ovElms[i].textureList==null)
			{
				continue;
			}
			var ovDef=new UMAUtility.OverlayDefinition();
			ovDef.source=ovElms[i];
			var cellSize=atlasRegion[i];
			ovDef.atlasRegion.xMin=resXScale*cellSize.xMin;
			ovDef.atlasRegion.xMax=resXScale*cellSize.xMax;
			ovDef.atlasRegion.yMin=resYScale*cellSize.yMin;
			ovDef.atlasRegion.yMax=resYScale*cellSize.yMax;
			atDef.ovDefs.Add(ovDef);
		}

		int moduleCount=atDef.ovDefs.Count;
		var textureModuleList=new Transform[moduleCount];

		for (int i=0; i<moduleCount; ++i)
		{
			var tmpobj=modPool.New();
			if (tmpobj.GetComponent<Renderer>().sharedMaterial==null)
			{
				tmpobj.GetComponent<Renderer>().sharedMaterial=UMAUtility.AtlasGenerator.packMaterial;
			}
			tmpobj.transform.parent=this.transform;
			tmpobj.SetActive (false);
			textureModuleList[i]=tmpobj.transform;
		}

		yield return null;

		myCamera.orthographicSize=atDef.cropResolution.y*0.5f;
		UMAUtility.AtlasGenerator.PackTexture(atDef, 0, myCamera, textureModuleList, atlas);

		for (int i=0; i<moduleCount; ++i)
		{
			var tmpobj=textureModuleList[i].gameObject;
			modPool.Store(tmpobj);
		}

		ovElm.Clear();
		this.ovElmPool.Store(ovElm);
	}
}
