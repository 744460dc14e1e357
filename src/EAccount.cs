/// <summary>
/// How an account signs in; SettingSys picks it from the account's suffix (@ud, @fb, @tw, @168, else Custom).
/// </summary>
public enum EAccount
{
    Custom = 0,
    Guest,
    Facebook,
    Twitter,
    App01,
}
