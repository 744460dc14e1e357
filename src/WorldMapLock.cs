/*
 * Holds Inspector references to a town icon, name, name backing and lock image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorldMapLock : MonoBehaviour
{
    public RawImage Icon;
    public Image textBack;
    public Text townName;
    public Image Lock;
}
