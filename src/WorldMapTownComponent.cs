/*
 * Sets up and drives one town marker on the world map. Init wires the button, loads the town
 * texture and places the button and icon at the table position. It then applies the locked or
 * unlocked look with an optional hint, and shows a guild banner for towns that have an owning
 * guild. Lock and UnLock swap the tint and lock icon, OnClick reports the stored map index to
 * WorldMapSys, and Clear detaches the listener and references.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapTownComponent
{
    public Button Btn;
    public WorldMapLock maplock;
    public Vector2 Location;
    public WorldMapHint maphint;
    public WorldMapAttackCity attackCity;

    Color32 defaultNameColor;
    Color32 defaultTownColor;
    int index;

    public void Init(sWorldMapTown data, bool isLock, int mapindex, Button btn, WorldMapLock mapLock, WorldMapHint mapHint, bool isHint, float hintVerticalOffset, WorldMapAttackCity city, float cityOffset)
    {
        index = mapindex;
        Btn = btn;
        maplock = mapLock;
        maphint = mapHint;

        defaultNameColor = GFunction.GetSceneBranchColor(data.SceneID);
        // The icon's color is read before Lock can tint it, so UnLock can later restore the
        // prefab's own color.
        defaultTownColor = maplock.Icon.color;

        Btn.onClick.AddListener(() => { OnClick(); });

        // TextureNo is zero-padded to two digits, so 5 becomes T_006_05.
        string textureName = string.Format("T_006_{0:00}", data.TextureNo);
        TextureManager.Load(textureName, maplock.Icon);

        sSceneType sst = Singleton<GData>.Inst.GetSceneData(data.SceneID);
        maplock.townName.text = GText.Get(data.cityNameID);
        // Table coordinates are scaled down by 1000, so a Locate of (125000, -40000) places the
        // marker at (125, -40).
        Location = new Vector2(data.Locate.X / 1000.0f, data.Locate.Y / 1000.0f);
        Btn.image.rectTransform.anchoredPosition = Location;
        maplock.Icon.rectTransform.anchoredPosition = Location;

        // The hint starts hidden and is shown only for unlocked towns, when isHint is set and the
        // table asks for HintAndEffect.
        maphint.gameObject.SetActive(false);
        if (isLock)
        {
            Lock();
        }
        else
        {
            UnLock();

            if (isHint && data.hintKind == EWorldMapHintKind.HintAndEffect)
            {
                maphint.rect.anchoredPosition = new Vector2(Location.x, Location.y + hintVerticalOffset);
                maphint.gameObject.SetActive(true);
                if (maphint.txt == null)
                {
                    D.error("UI041 hint Text Error at ID: " + data.SceneID);
                }
                else
                {
                    maphint.txt.text = GText.Get(data.hintTextID);
                }
            }
        }

      
        attackCity = city;
        // The banner is reset first so that a reused object shows no guild from an earlier Init.
        attackCity.GuildImg.sprite = null;
        attackCity.GuildName.text = string.Empty;
        attackCity.gameObject.SetActive(false);

        if (sst.isTown())
        {
            sAttackCityInfo defaultAttackCity = Singleton<AttackCitySys>.Inst.GetAttackCity(data.SceneID);
            if (defaultAttackCity.HaveGuild())
            {
                attackCity.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(Location.x, Location.y + cityOffset);
                attackCity.gameObject.SetActive(true);

                attackCity.GuildName.text = GFunction.GetColorCampKindName(defaultAttackCity.GuildKind, defaultAttackCity.GuildName, false);
                attackCity.GuildImg.sprite = GFunction.GetCampMarkSprite((ECampKind)defaultAttackCity.GuildKind);

                // The backing width fits the name, the icon and the 8-unit gap; for example, a
                // 60-wide name and a 24-wide icon give 92.
                float nameWidth = attackCity.GuildName.preferredWidth;
                float imgWidth = (attackCity.GuildImg.rectTransform.rect.width + 8); // spacing为8
                attackCity.GuildBack.rectTransform.sizeDelta = new Vector2(nameWidth + imgWidth, attackCity.GuildBack.rectTransform.sizeDelta.y);
            }
        }

    }

    public void Clear()
    {
        // Removing all listeners also drops the OnClick lambda added in Init.
        Btn.onClick.RemoveAllListeners();
        Btn = null;
        maplock = null;
        maphint = null;
        attackCity = null;
    }

    public void OnClick()
    {
        Singleton<WorldMapSys>.Inst.OnWorldMapClick(index, true);
    }

    public void Lock()
    {
        maplock.townName.color = GColor.Game_Color_91;
        maplock.Icon.color = GColor.Game_Color_91;
        maplock.Lock.gameObject.SetActive(true);
    }

    public void UnLock()
    {
        maplock.townName.color = defaultNameColor;
        maplock.Icon.color = defaultTownColor;
        maplock.Lock.gameObject.SetActive(false);
    }
}
