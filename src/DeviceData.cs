using UnityEngine;
using MyIails;

/// <summary>
/// The object of one device of the scene (a gate, a chest...), with its row of the device table,
/// the role that shows it and the state it is in.
/// </summary>
public class DeviceData : MonoBehaviour
{
    public sClientDevice Data;
    public RoleController roleControl;
    public byte CurState;
}
