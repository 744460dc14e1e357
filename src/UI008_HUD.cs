/*
 * Builds one child Transform per EHUDLayer name at load, in declaration order, and creates a pool
 * of HUDController objects from the hidden hudObject template under the first layer. Showing the
 * UI applies the stored shadow setting, and hiding it turns light shadows off.
 */
using UnityEngine;
using ResourceManagement;
using System;

public class UI008_HUD : BaseUGUI
{
    private const int INIT_HUD_NUM = 30;
    public GameObject hudObject;
    public MonoBehaviourPool<HUDController> hudObjectPool;
	public Transform[] HUDLayerAy;

    public void SetLayer(HUDController hud, EHUDLayer layer = EHUDLayer.BaseHUD)
    {
        // The layer's byte value is used as the array index, so each EHUDLayer value must be below
        // the number of names created in OnLoadComplete.
        hud.transform.SetParent(HUDLayerAy[(byte)layer]);
    }

    protected override void OnLoadComplete()
    {
        var names = Enum.GetNames(typeof(EHUDLayer));

        HUDLayerAy = new Transform[names.Length];
        for (int i = 0, max = names.Length; i < max; i++)
        {
            var obj = new GameObject();
            obj.transform.SetParent(this.gameObject.transform);
            this.HUDLayerAy[i] = obj.transform;
            this.HUDLayerAy[i].name = names[i];
        }
        transform.localScale = Vector3.one;

        hudObject.SetActive(false);
        hudObjectPool = new MonoBehaviourPool<HUDController>(HUDLayerAy[0], INIT_HUD_NUM, hudObject, Vector3.zero, Quaternion.identity);
    }

	protected override void OnShow(bool show)
	{
		if(show)
		{
			MonoSingleton<SceneSys>.Inst.SetLightShadows(Singleton<SettingSys>.Inst.shadowsEnable);
		}
		else
		{
			MonoSingleton<SceneSys>.Inst.SetLightShadows(false);
		}
	}

	public override string ResName
	{
		get
		{
			return "UI008";
		}
	}
}
