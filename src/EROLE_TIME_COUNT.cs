/// <summary>
/// Role time counter indices (RoleCountSys.GetRoleTimeCount).
/// </summary>
public enum EROLE_TIME_COUNT
{
    ERTC_ACTIVITY = 12,
}
