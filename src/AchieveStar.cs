using UnityEngine.UI;

/// <summary>
/// One star condition row of a stage page: the star and its condition text.
/// </summary>
[System.Serializable]
public struct AchieveStar
{
	public Image Image_AchieveStar;
	public Text Text_AchieveStar;
}
