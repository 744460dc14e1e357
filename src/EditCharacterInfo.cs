/// <summary>
/// What a character-edit click passes on to its handler.
/// </summary>
public class EditCharacterInfo
{
}
