/// <summary>
/// Sub numbers under ECommand.Social.
/// </summary>
public enum SocialCommand
{
    FB_BindingAccount = 1,
}
