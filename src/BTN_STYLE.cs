/// <summary>
/// Values passed with message-box buttons; BTN_TYPE_NULL is a button that carries no value.
/// </summary>
public static class BTN_STYLE
{
    public const int BTN_TYPE_NULL = 0;
}
