/// <summary>
/// Answer to ActiveSys.Send_ActiveQuery: whether the activity list came back.
/// </summary>
public delegate void ActiveQueryCallback(bool success);
