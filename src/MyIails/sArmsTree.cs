/*
 * One arms tree node: type, skill ID, level cap, cost base and increment, level limit, four
 * Require ID and level pairs, and a position byte.
 */
using UnityEngine;

namespace MyIails
{
    public struct sArmsTree
    {
        public ushort ID;
        public byte ArmsType;
        public ushort SkillId;
        public byte LvMax;
        public byte costVaule;
        public byte costAdd;
        public ushort Lvlimit;
        public ushort Require01;
        public byte RequireLV01;
        public ushort Require02;
        public byte RequireLV02;
        public ushort Require03;
        public byte RequireLV03;
        public ushort Require04;
        public byte RequireLV04;
        public byte ArmsPos;
    }
}
