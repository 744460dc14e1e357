/// <summary>
/// Sound state shared across the start: isLoadingUI is true while the first loading screen is up
/// and is cleared once the login screen shows.
/// </summary>
public static class SoundPlayer
{
    public static bool isLoadingUI = false;
}
