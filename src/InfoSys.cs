/*
 * Tracks which role's info panel is open and where it was opened from, and requests that role's
 * details from the server. Opening from a chat icon records the chat partner's ID and the supplied
 * summary. Opening from a world model reads the role ID from the model's HUD and sends the request
 * through GetInfo. The static helpers turn camp and guild values into display text.
 */
using UnityEngine;
using MyIails;

public class InfoSys : Singleton<InfoSys>
{
    public static InfoSys.EInfo_Source curInfoStatus;

    public static InfoSys.EInfo_BtnSet curBtnSet = InfoSys.EInfo_BtnSet.Default;

    public SelectRole nowRole = new SelectRole();

    public uint nowInfoManID;

    public int lastUI;

    public bool startOpenChat;

    public sSimpleInfo simpGet = default(sSimpleInfo);

    public bool infoIsOpen;

    public void SetRoleInfoFromIcon(InfoSys.EInfo_Source status, sSimpleInfo info)
    {
        // Only FromIcon calls are handled; any other source returns early and leaves the stored
        // state unchanged.
        if (status != InfoSys.EInfo_Source.FromIcon)
        {
            return;
        }

        InfoSys.curInfoStatus = status;
        // The ID comes from the chat room's current partner, not from the info argument.
        this.nowInfoManID = Singleton<ChatRoomSys>.Inst.otherManID;
        this.SetSimpInfo(info);
    }

    public void GetRoleInfoInModel(InfoSys.EInfo_Source status, GameObject role)
    {
        if (!role)
        {
            return;
        }

        if (status != InfoSys.EInfo_Source.FromModel)
        {
            return;
        }

        IHUD component = role.GetComponent<IHUD>();
        if (component != null)
        {
            RoleController roleControllerOnHUD = component.GetRoleControllerOnHUD();
            Singleton<InfoSys>.Inst.GetInfo(roleControllerOnHUD.roleId);
        }
    }

    public void SetSimpInfo(sSimpleInfo data)
    {
        this.simpGet = data;
    }

    public void GetRole(SelectRole role)
    {
        this.nowRole = role;
    }

    public static string GetCampKindString(byte CampKind)
    {
        // The text ID is offset by camp kind, so kind 3 reads entry 20950. A byte can only be 0 at
        // the check below, which then returns the fallback text.
        string campText = GText.Get(20947u + CampKind);
        if (CampKind <= 0)
        {
            return GText.Get(21461);
        }

        return campText;
    }

    public static string GetGuildNameString(string GuildName)
    {
        if (string.IsNullOrEmpty(GText.GetRealString(GuildName)))
        {
            return GText.Get(21461);
        }

        return GText.GetRealString(GuildName);
    }

    public void GetInfo(uint otherManID)
    {
        // Skips ID 0 and the local player's own ID, so no request is sent for either.
        if (otherManID == 0u || otherManID == Singleton<GPlayerData>.Inst.ManID)
        {
            return;
        }

        // The three pushes build the request body in this order before SendMsg sends it.
        TPacket.PushByte(108);
        TPacket.PushByte(1);
        TPacket.PushDWord(otherManID);
        GSocket.SendMsg(1, 5, true, null);
    }
    public enum EInfo_Source : byte
    {
        NotOpen,
        FromIcon,
        FromModel
    }
    public enum EInfo_BtnSet : byte
    {
        Default,
        FactionUI,
        SetFaction
    }
}
