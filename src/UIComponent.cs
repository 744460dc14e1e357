/// <summary>
/// Base of the game's UI screens (BaseUGUI); UGUIManager hands screens out as this type.
/// </summary>
public class UIComponent : MonoBehaviourEx
{
}
