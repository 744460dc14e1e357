/*
 * Value-type snapshot of one faction: identity and leader, camp, level, funds, bulletin, daily
 * counters, current and maximum staff counts, and permission grids.
 */
using UnityEngine;

namespace MyIails
{
    public struct FactionData
    {
        public ushort ID;

        public uint LeaderID;

        public string Name;

        public byte Camp;

        public int Level;

        public int Num;

        public uint Money;

        public uint MoneyKeep;

        public string Bulletin;

        public byte ActBoxdNum;

        public byte ActRankdNum;

        public byte PunchCardToday;

        public byte PunchCardYesterday;

        public uint LevelUpMoney;

        public byte DeputyLeaderNumNow;

        public byte DeputyLeaderNumMax;

        public byte ArmyAdviserNumNow;

        public byte ArmyAdviserNumMax;

        public byte ManCountNow;

        public byte ManCountMax;

        public byte State;

        public byte AddMemberLevelLimitIdx;

        /// <summary>
        /// This array and the two byte[,] grids below are references. Copying a FactionData shares
        /// them, and each is null until allocated.
        /// </summary>
        public ushort[] AddMemberLevelLimitAy;

        public byte[,] PurviewLimitedNowAy;

        public byte[,] PurviewLimitOperableAy;
    }
}
