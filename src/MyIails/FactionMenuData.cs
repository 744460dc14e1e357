/*
 * Summary row for one faction in a list: ID, name, level, member count against NumMax, leader,
 * limit, state and a joined flag.
 */
using UnityEngine;

namespace MyIails
{
    public struct FactionMenuData
    {
        public ushort ID;

        public string Name;

        public int Level;

        public byte Country;

        public int Num;

        public int NumMax;

        public string LeaderName;

        public ushort Limit;

        public byte State;

        public bool IsJoin;
    }
}
