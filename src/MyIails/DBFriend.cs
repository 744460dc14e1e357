/*
 * Holds a friend list entry and team limit bit flags. Count is Friend | Sworn, value 3.
 */
namespace MyIails
{
    public struct FriendsListData
    {
        public uint ManID;
        public byte TFriendStatus;
        public byte Flag;
    }

    public enum eTeamMemberLimit : byte
    {
        None = 0,

        Friend = 1,

        Sworn = 1 << 1,

        Count = (Friend | Sworn),
    }
}
