using UnityEngine;

/// <summary>
/// What a role did, sent through NotifyManager: the role's object and the action.
/// </summary>
public class RoleAction
{
    public GameObject Role;
    public ERoleAction RoleAct;
}
