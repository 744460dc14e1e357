/// <summary>
/// A doubly linked list whose nodes the caller keeps, so a node can be moved to either end or
/// removed without a search. The first node is the front; `next` of the last node is null.
/// </summary>
public class DbLinkedList<T>
{
    public class ListNode
    {
        public T data;
        public ListNode next;
        internal ListNode prev;
        internal DbLinkedList<T> owner;
    }

    private ListNode mHead = null;
    private ListNode mTail = null;

    public ListNode First { get { return mHead; } }

    /// <summary>
    /// True for a node that is in this list.
    /// </summary>
    public bool IsValid(ListNode node)
    {
        return node != null && node.owner == this;
    }

    public ListNode PushBack(T data)
    {
        ListNode node = new ListNode();
        node.data = data;
        LinkBack(node);
        return node;
    }

    public void MoveBack(ListNode node)
    {
        if (!IsValid(node) || node == mTail)
            return;
        Unlink(node);
        LinkBack(node);
    }

    public void MoveFront(ListNode node)
    {
        if (!IsValid(node) || node == mHead)
            return;
        Unlink(node);
        node.owner = this;
        node.prev = null;
        node.next = mHead;
        if (mHead != null)
            mHead.prev = node;
        mHead = node;
        if (mTail == null)
            mTail = node;
    }

    public void Remove(ListNode node)
    {
        if (!IsValid(node))
            return;
        Unlink(node);
        node.data = default(T);
    }

    private void LinkBack(ListNode node)
    {
        node.owner = this;
        node.next = null;
        node.prev = mTail;
        if (mTail != null)
            mTail.next = node;
        mTail = node;
        if (mHead == null)
            mHead = node;
    }

    private void Unlink(ListNode node)
    {
        if (node.prev != null)
            node.prev.next = node.next;
        else
            mHead = node.next;

        if (node.next != null)
            node.next.prev = node.prev;
        else
            mTail = node.prev;

        node.prev = null;
        node.next = null;
        node.owner = null;
    }
}
