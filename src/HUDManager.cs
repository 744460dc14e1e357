/*
 * Singleton that takes HUDController objects from the pool held by UI component 8's UI008_HUD,
 * initializes and layers them, and returns them to that pool.
 */
using UnityEngine;
using MyIails;

public class HUDManager : Singleton<HUDManager>
{
  UI008_HUD mUI_HUD;

  protected override void Init()
  {
    base.Init();
    // Resolved once at singleton creation, so that UI component must already exist.
    mUI_HUD = MonoSingleton<UGUIManager>.Inst.GetUIComponent(8).GetComponent<UI008_HUD>();
  }


  public void InitHUD(HUDController hud, IHUD ihud, EHUDLayer baselayer = EHUDLayer.BaseHUD)
  {
    // The IHUD is initialized before the controller is bound to it, and the layer is applied last.
    ihud.InitHUD();
    hud.Initialization(ihud, false, baselayer);
    SetHUDLayer(hud, baselayer);
  }

  public HUDController GetHUD(IHUD ihud, bool defaultVisible = false, EHUDLayer baseLayer = EHUDLayer.BaseHUD)
  {
    HUDController hud = mUI_HUD.hudObjectPool.GetObject();
    // Returns null when the pool yields no object.
    if (!hud)
      return null;

    hud.transform.localPosition = Vector3.zero;
    hud.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
    hud.gameObject.SetActive(defaultVisible);
    InitHUD(hud, ihud, baseLayer);

    return hud;
  }

  public void ReturnHUD(HUDController hud)
  {
    if (hud)
      mUI_HUD.hudObjectPool.PoolObject(hud);
    // This clears only the parameter; the caller's reference is unchanged.
    hud = null;
  }

  public void SetHUDLayer(HUDController hud, EHUDLayer layer = EHUDLayer.BaseHUD)
  {
    if (hud)
      mUI_HUD.SetLayer(hud, layer);
  }
}
