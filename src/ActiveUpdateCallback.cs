/// <summary>
/// Answer to ActiveSys.Send_UpdateActive: whether it succeeded, and the activity's data.
/// </summary>
public delegate void ActiveUpdateCallback(bool success, ActivePackage activePackage);
