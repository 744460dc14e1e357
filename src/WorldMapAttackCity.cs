/*
 * Holds Inspector references to a guild icon, name text and backing image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorldMapAttackCity : MonoBehaviour
{
	public Image GuildImg;

    public Text GuildName;

	public Image GuildBack;
}
