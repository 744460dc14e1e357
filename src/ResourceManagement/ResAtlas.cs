/*
 * Plain data holder pairing element ids with atlas textures and UV maps.
 */
using UnityEngine;
using UMAUtility;
namespace ResourceManagement
{
    public class ResAtlas
    {
        public int[] elmIds;
        public Texture[] atlas;
        public UVMap[] UVMaps;
    }
}
