using System;
using UnityEngine.UI;

/// <summary>
/// One row of the card level-up values on the card screen: the level, the effect and the score.
/// </summary>
[Serializable]
public class CardLvUpValue
{
    public Text Lv;
    public Text Effect;
    public Text Socre;
}
