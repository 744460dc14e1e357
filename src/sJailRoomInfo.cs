using System;

/// <summary>
/// One jail room: whether it is open (JailSys.EJailRoomState), the warrior held there, and where
/// the page shows its model.
/// </summary>
public struct sJailRoomInfo
{
	public JailSys.EJailRoomState lockStatus;
	public sPrisonMan PrisonMan;
	public sRoleShow role;

	public sJailRoomInfo(bool flag)
	{
		lockStatus = JailSys.EJailRoomState.Lock;
		PrisonMan = new sPrisonMan();
		role = new sRoleShow();
	}
}
