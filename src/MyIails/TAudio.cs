/*
 * Pairs an integer index with an AudioClip.
 */
using UnityEngine;

namespace MyIails
{
    public struct TAudio
    {
        public int index;
        public AudioClip Clip;
    }
}
