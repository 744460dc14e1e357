/*
 * Stores the slot index given to Init for one draggable formation unit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FormationDragUnit : MonoBehaviour
{
  public delegate void DuringDragFun();
  public delegate void DragFinishFun();


  public int Index = 0;

  public void Init(int idx)
  {
    Index = idx;
  }
}
