using System.Collections.Generic;

/// <summary>
/// One saved login (kept by SettingSys as JSON): account, password, how it signs in, and the
/// servers last played on, newest first.
/// </summary>
public class AccountData
{
    public string account = string.Empty;
    public string password = string.Empty;
    public EAccount kind;
    public List<ushort> serverList = new List<ushort>();
}
