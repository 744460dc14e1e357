/*
 * Value-type record of one faction member: identity, rank, level, job, contribution tallies over
 * several periods, online state, award flag, logout time and scene.
 */
using UnityEngine;
using System;

namespace MyIails
{
    public struct FactionMemberData
    {
        public byte Idx;

        public uint ID;

        public string Name;

        public byte Rank;

        public ushort Level;

        public byte Job;

        public uint ContributionAll;

        public uint ContributionToday;

        public uint ContributionWeek;

        public uint ContributionLastWeek;

        public bool IsOnline;

        public byte GetAward;

        /// <summary>
        /// Reads as DateTime.MinValue until assigned.
        /// </summary>
        public DateTime LogoutTime;

        public ushort SceneID;

        public byte SceneIndex;

        public string InScene;

        public byte VipLv;
    }
}
