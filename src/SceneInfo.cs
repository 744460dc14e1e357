/*
 * Caches the rendering assets for one mesh and texture style: an overlay asset of texture arrays,
 * the materials built from it, and slot assets keyed by slot number. Load runs as a coroutine that
 * loads the overlay first, then slot 99, and optionally one slot for each distinct PrefabKind in
 * the map block list from GData. The stored style and overlay numbers are shared state across
 * these steps and decide whether the overlay is reloaded and whether cached slots are dropped.
 * GetOverlay and GetSlot answer from these caches, returning null when nothing is stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneInfo {

	/// <summary>
	/// LoadOverlay compares both numbers with the scene data, while LoadBattleSlot and LoadSlot
	/// compare only the style number.
	/// </summary>
	byte mStyleNo;
	byte mOverlayNo;
	SceneOverlay mOverlay;
	/// <summary>
	/// These materials are created here with new Material and destroyed in ClearOverlay;
	/// mMaterialDic keys the object materials from 1 by texture index.
	/// </summary>
	Material mVpMaterial;
	Material mWatMaterial;
	Dictionary<byte, SceneSlot> mSlotDic = new Dictionary<byte, SceneSlot>();
	Dictionary<byte, Material> mMaterialDic = new Dictionary<byte, Material>();

	#region Properties

	public byte StyleNo { get { return mStyleNo; } set { mStyleNo = value; } }
	public byte OverlayNo { get { return mOverlayNo; } set { mOverlayNo = value; } }
	public SceneOverlay Overlay { get { return mOverlay; } }

	/// <summary>
	/// The ushort arguments are widened to compare with byte fields, so a value above 255 never
	/// matches.
	/// </summary>
	public bool CheckStyle( ushort style, ushort overlay ) {
		return style == mStyleNo && overlay == mOverlayNo;
	}
	public void SetInfo( sSceneType scenedata ) {
		mStyleNo = scenedata.MeshKind;
		mOverlayNo = scenedata.TextureKind;
	}

	#endregion

	public SceneSlot GetSlot( byte slotno ) {
		SceneSlot slot;
		if( !mSlotDic.TryGetValue( slotno, out slot ) ) {
			slot = null;
		}

		return slot;
	}

	/// <summary>
	/// Number 0 selects the vp material and 100 the water material; other numbers look up the
	/// object materials, so with three object textures 1 to 3 return materials and 4 returns null.
	/// </summary>
	public Material GetOverlay( byte no ) {
		Material material;
		if( no == 0 ) {
			material = mVpMaterial;
		}
		else if( no == 100 ) {
			material = mWatMaterial;
		}
		else if( !mMaterialDic.TryGetValue( no, out material ) ) {
			material = null;
		}

		return material;
	}

	/// <summary>
	/// With loadAll false, only the overlay and slot 99 are loaded.
	/// </summary>
	public IEnumerator Load( sSceneType scenedata, bool loadAll = true ) {
		yield return CoroutineMgr.StartCoroutineEx( LoadOverlay( scenedata ) ).coroutine;
		//Rは生成順に依存する為Blockより先に生成。
		yield return CoroutineMgr.StartCoroutineEx( LoadBattleSlot( scenedata ) ).coroutine;

		if( loadAll ) {
			yield return CoroutineMgr.StartCoroutineEx( LoadSlot( scenedata, Singleton<GData>.Inst.GetMapBlockList() ) ).coroutine;
		}
	}

	IEnumerator LoadOverlay( sSceneType scenedata ) { //読み込みが必要か確認。
		// This check runs before LoadBattleSlot updates mStyleNo, so it sees the previously stored
		// style; mOverlayNo changes only through SetInfo, its setter or Clear.
		if( mStyleNo == scenedata.MeshKind && mOverlayNo == scenedata.TextureKind ) {
			yield break;
		}

		//Clear Overlay Data.
		ClearOverlay();

		string loadname = string.Empty;
		RMSUnityObject obj = new RMSUnityObject();

		//Load Overlay Data.
		loadname = GFunction.GetBlockOverlayName( scenedata.MeshKind, scenedata.TextureKind );
		yield return CoroutineMgr.StartCoroutineEx( RMS.LoadEx<SceneOverlay>( loadname, obj ) ).coroutine;
		// Materials are built only when the loaded result tests true; otherwise the overlay stays
		// cleared.
		if( (bool)obj.data ) {
			mOverlay = obj.data as SceneOverlay;
			SetVpMaterial();
			SetObjMaterial();
			SetWatMaterial();
		}
		D.log( "LoadOverlayEnd" );
	}

	/// <summary>
	/// After Clear both numbers are 0, so scene data whose mesh and texture kinds are both 0 would
	/// skip the overlay load.
	/// </summary>
	public void Clear() {
		mStyleNo = 0;
		mOverlayNo = 0;
		ClearOverlay();
		ClearSlot();
	}

	IEnumerator LoadSlot( sSceneType scenedata, Dictionary<ushort, sMapBlockType> blockay ) {
		// When reached through Load, LoadBattleSlot has already set mStyleNo to this mesh kind, so
		// cached slots are kept and only missing numbers load.
		if( mStyleNo != scenedata.MeshKind ) {
			ClearSlot();
		}

		byte loadno = 0;
		string loadname = string.Empty;
		sMapBlockType[] tempblock = new sMapBlockType[blockay.Count];
		blockay.Values.CopyTo( tempblock, 0 );
		RMSUnityObject obj = new RMSUnityObject();
		for( int i = 0; i < tempblock.Length; i++ ) {
			loadno = tempblock[i].PrefabKind;
			loadname = GFunction.GetBlockSlotName( scenedata.MeshKind, loadno );
			// Blocks sharing a PrefabKind load once, and a failed load is not stored, so the next
			// block with that number or the next call tries again.
			if( !mSlotDic.ContainsKey( loadno ) ) {
				yield return CoroutineMgr.StartCoroutineEx( RMS.LoadEx<SceneSlot>( loadname, obj ) ).coroutine;
				if( (bool)obj.data ) {
					mSlotDic.Add( loadno, obj.data as SceneSlot );
				}
				obj.DelObj();
			}
		}
		D.log( "LoadBlockEnd" );
	}

	IEnumerator LoadBattleSlot( sSceneType scenedata ) {
		if( mStyleNo != scenedata.MeshKind ) {
			ClearSlot();
			mStyleNo = scenedata.MeshKind;
		}

		byte loadno = 0;
		string loadname = string.Empty;
		RMSUnityObject obj = new RMSUnityObject();

		// Slot 99 is loaded on its own, independent of the map block list.
		loadno = 99;
		loadname = GFunction.GetBlockSlotName( scenedata.MeshKind, loadno );
		if( !mSlotDic.ContainsKey( loadno ) ) {
			yield return CoroutineMgr.StartCoroutineEx( RMS.LoadEx<SceneSlot>( loadname, obj ) ).coroutine;
			if( (bool)obj.data ) {
				mSlotDic.Add( loadno, obj.data as SceneSlot );
			}
			obj.DelObj();
		}

		D.log( "LoadBattleBlockEnd" );
	}

	void ClearOverlay() {
		mOverlay = null;
		// The dictionary materials are copied into an array and each destroyed before the
		// dictionary is emptied.
		UnityEngine.Object.Destroy( mVpMaterial );
		mVpMaterial = null;
		UnityEngine.Object.Destroy( mWatMaterial );
		mWatMaterial = null;
		Material[] materialall = new Material[mMaterialDic.Count];
		mMaterialDic.Values.CopyTo( materialall, 0 );
		for( int i = 0; i < materialall.Length; i++ ) {
			UnityEngine.Object.Destroy( materialall[i] );
			materialall[i] = null;
		}
		mMaterialDic.Clear();
	}

	void ClearSlot() {
		// Slot assets are only dropped from the dictionary, not destroyed.
		SceneSlot[] slots = new SceneSlot[mSlotDic.Count];
		mSlotDic.Values.CopyTo( slots, 0 );
		for( int i = 0; i < slots.Length; i++ ) {
			slots [i] = null;
		}
		mSlotDic.Clear();
	}

	void SetVpMaterial() {
		// An existing material is reused; lengths 1 and 2 both use the SceneVp2 base, 3 and 4 use
		// SceneVp3 and SceneVp4, and other lengths create none.
		if( !mVpMaterial ) {
			switch( (mOverlay as SceneOverlay).vp_textureAy.Length ) {
			case 1:
				mVpMaterial = new Material( Singleton<MaterialSys>.Inst.GetMaterial( MaterialSys.EMaterial.SceneVp2 ) );
				break;
			case 2:
				mVpMaterial = new Material( Singleton<MaterialSys>.Inst.GetMaterial( MaterialSys.EMaterial.SceneVp2 ) );
				break;
			case 3:
				mVpMaterial = new Material( Singleton<MaterialSys>.Inst.GetMaterial( MaterialSys.EMaterial.SceneVp3 ) );
				break;
			case 4:
				mVpMaterial = new Material( Singleton<MaterialSys>.Inst.GetMaterial( MaterialSys.EMaterial.SceneVp4 ) );
				break;
			}
		}

		string valname = string.Empty;
		// Texture i goes to property _MainTex{i+1}, so the third texture fills _MainTex3, each
		// tiled 5 by 5.
		for( int i = 0; i < (mOverlay as SceneOverlay).vp_textureAy.Length; i++ ) {
			valname = string.Format( "_MainTex{0}", i + 1 );
			mVpMaterial.SetTexture( valname, (mOverlay as SceneOverlay).vp_textureAy[i] );
			mVpMaterial.SetTextureScale( valname, new Vector2( 5f, 5f ) );
		}
	}

	void SetObjMaterial() {
		byte texno;
		Material material;
		for( int i = 0; i < (mOverlay as SceneOverlay).obj_textureAy.Length; i++ ) {
			// Keys start at 1, which are the numbers GetOverlay passes on to the dictionary.
			texno = (byte)( i + 1 );
			if( !mMaterialDic.ContainsKey( texno ) ) {
				material = new Material( Singleton<MaterialSys>.Inst.GetMaterial( MaterialSys.EMaterial.SceneObj ) );
				material.SetTexture( "_MainTex", (mOverlay as SceneOverlay).obj_textureAy[i] );
				// Blend One/Zero with depth writing and the alpha test keyword set up opaque
				// cutout drawing instead of blending.
				material.SetInt( "_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One );
				material.SetInt( "_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero ); 
				material.SetInt( "_ZWrite", 1 );
				material.EnableKeyword( "_ALPHATEST_ON" );
				material.DisableKeyword( "_ALPHABLEND_ON" );
				material.DisableKeyword( "_ALPHAPREMULTIPLY_ON" );
				// RenderQueue.Geometry is 2000, so this value computes to 1950.
				material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Geometry - 50;  //2450.
				mMaterialDic.Add( texno, material );
			} else {
				// An existing material keeps its blend settings and only receives the new texture.
				mMaterialDic.TryGetValue( texno, out material );
				material.SetTexture( "_MainTex", (mOverlay as SceneOverlay).obj_textureAy[i] );
			}
		}
	}

	void SetWatMaterial() {
		// Without water textures no water material is created or updated; missing second or third
		// textures are set to null.
		if( (mOverlay as SceneOverlay).wat_textureAy.Length > 0 ) {
			if( !mWatMaterial ) {
				mWatMaterial = new Material( Singleton<MaterialSys>.Inst.GetMaterial( MaterialSys.EMaterial.SceneWater ) );
			}
			mWatMaterial.SetTexture( "_MainTex", (mOverlay as SceneOverlay).wat_textureAy.Length > 0 ? (mOverlay as SceneOverlay).wat_textureAy[0] : null );
			mWatMaterial.SetTexture( "_SecTex", (mOverlay as SceneOverlay).wat_textureAy.Length > 1 ? (mOverlay as SceneOverlay).wat_textureAy[1] : null );
			mWatMaterial.SetTexture( "_MaskTex", (mOverlay as SceneOverlay).wat_textureAy.Length > 2 ? (mOverlay as SceneOverlay).wat_textureAy[2] : null );
		}
	}
}
