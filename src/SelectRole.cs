using UnityEngine;
using ResourceManagement;

/// <summary>
/// Notice of the role the player has selected: what kind of target it is and its object
/// (SelectKind None means nothing is selected).
/// </summary>
public class SelectRole
{
    public ESelectKind SelectKind = ESelectKind.None;
    public GameObject Selected;
}
