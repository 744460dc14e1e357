/*
 * Holds one faction application entry: ID, name, level, job and Recommend text.
 */
namespace MyIails
{
    public struct FactionApplyAddedData
    {
        public uint ID;
        public string Name;
        public ushort Level;
        public byte Job;
        public string Recommend;
    }
}
