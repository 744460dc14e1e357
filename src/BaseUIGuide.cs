/// <summary>
/// Screen numbers of the login page and of the desk opened in the beginner battle scene.
/// </summary>
public enum BaseUIGuide : short
{
    /// <summary>The main page (UI002), opened as the desk of the beginner scene.</summary>
    UI_NEWHANDDESK = 2,
    UI_LOGIN = 101,
}
