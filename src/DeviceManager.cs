using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MyIails;

/// <summary>
/// Keeps the devices of the scene (gates, chests...) by scene index, each a DeviceData on the
/// role that shows it. Touching a device fires its input event like an NPC's; leaving the scene
/// gives every device role back to the factory.
/// </summary>
public class DeviceManager : MonoSingleton<DeviceManager>
{
    private Dictionary<ushort, DeviceData> mDeviceDic = new Dictionary<ushort, DeviceData>();

    public override string ResName
    {
        get
        {
            return "DeviceManager";
        }
    }

    public DeviceData GetDevice(ushort index)
    {
        DeviceData device;
        if (mDeviceDic.TryGetValue(index, out device) && device != null)
        {
            return device;
        }
        return null;
    }

    /// <summary>
    /// The local player touches the device: its input event runs when the player is close enough.
    /// A hidden device or one without event does nothing.
    /// </summary>
    public bool DeviceTrigInputEvent(ushort index)
    {
        DeviceData device = GetDevice(index);
        if (device == null || device.roleControl == null || !device.roleControl.gameObject.activeSelf)
        {
            return false;
        }
        if (!Singleton<TSM_EventManager>.Inst.isTrigDistance(device.roleControl.position, Mathf.Max(2.5f, 0.5f + device.roleControl.ModelRadius)))
        {
            return false;
        }
        return Singleton<TSM_EventManager>.Inst.TrigInputEvent(device.roleControl.gameObject);
    }

    public void ClearAllDevice()
    {
        foreach (DeviceData device in mDeviceDic.Values.ToArray())
        {
            if (device == null)
            {
                continue;
            }
            RoleController role = device.roleControl;
            Destroy(device);
            if (role != null)
            {
                MonoSingleton<RoleFactory>.Inst.Return(role);
            }
        }
        mDeviceDic.Clear();
    }
}
