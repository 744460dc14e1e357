/*
 * Serializable row of a byte ID with five ushort columns, which Unity can serialize.
 */
using UnityEngine;
using System;

namespace MyIails
{
    [Serializable]
    public struct sEffectColumn
    {
        public byte ID;
        public ushort Column1;
        public ushort Column2;
        public ushort Column3;
        public ushort Column4;
        public ushort Column5;
    }
}
