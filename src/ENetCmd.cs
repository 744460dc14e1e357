/// <summary>
/// Main numbers of the town-portal (CTA) requests.
/// </summary>
public enum ENetCmd
{
    CS_CTA = 24,
}
