/*
 * Holds Inspector references to a hint's RectTransform and its Text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorldMapHint : MonoBehaviour
{
    public RectTransform rect;

    public Text txt;
}
