/// <summary>
/// Answer to ActiveSys.Send_PlayActive: whether the activity could be played.
/// </summary>
public delegate void ActivePlayCallback(bool success);
