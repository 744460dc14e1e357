using UnityEngine;

/// <summary>
/// Sits on the battle point prefab ("BtlPoint") and finds its stand points: CharacterPointAy[camp,
/// position] is the child "Camp{camp}/Point{position}" (camp 0 own side, 1 rival; positions 0-8 as
/// in BattleSys), where a battle role is placed.
/// </summary>
public class BattlePositionControl : MonoBehaviourEx
{
    public const int CAMP_NUM = 2;
    public const int POS_NUM = 9;

    public Transform[,] CharacterPointAy = new Transform[CAMP_NUM, POS_NUM];

    private void Awake()
    {
        for (int c = 0; c < CAMP_NUM; c++)
        {
            for (int w = 0; w < POS_NUM; w++)
            {
                CharacterPointAy[c, w] = transform.Find(string.Format("Camp{0}/Point{1}", c, w));
                if (CharacterPointAy[c, w] == null)
                {
                    D.error(string.Format("BtlPoint lacks Camp{0}/Point{1}", c, w));
                }
            }
        }
    }
}
