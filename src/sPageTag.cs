using System;
using UnityEngine.UI;

/// <summary>
/// A page tab of the card screen: its picture and its name.
/// </summary>
[Serializable]
public struct sPageTag
{
    public Image image;
    public Text Name;
}
