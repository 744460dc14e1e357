using System.Collections.Generic;
using MyIails;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A list longer than its cells, dragged as a finger drags its ScrollRect: the prefab's
/// onValueChanged => InfiniteScrollSys.UpdateUnit recycles the cells, so its last row comes into view.
/// </summary>
public class LongListDragTests
{
    /// <summary>
    /// The bag (14 rows of four slots, the last the buy-more-space row) dragged far past its end
    /// springs back to its end, where a shown cell holds the last row.
    /// </summary>
    [Fact]
    public void TheBagDraggedToItsEndShowsItsLastRow()
    {
        GameServer server = TestGame.StartAndEnter("ScrollBag", items: true);
        try
        {
            UI071_Bag bag = PvpTests.LoadPage<UI071_Bag>(71);
            Singleton<BagSys>.Inst.OpenBagUI(BagSys.eBagKind.Bag);
            InfiniteScrollSys list = bag.GetComponentInChildren<InfiniteScrollSys>();
            int last = list.GetComponent<InfiniteController>().max - 1;
            Assert.True(last >= list.mItemList.Count, "the bag has no more rows than cells");
            var shown = new Dictionary<GameObject, int>();
            list.onUpdateItem.AddListener((row, cell) => shown[cell] = row);

            ScrollRect scroll = list.ScrollRect;
            var finger = new PointerEventData(EventSystem.current) { delta = new Vector2(-100000f, 0f) };
            scroll.OnBeginDrag(finger);
            scroll.OnDrag(finger);
            scroll.OnEndDrag(finger);

            Assert.Contains(shown, c => c.Value == last && c.Key.activeSelf);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
