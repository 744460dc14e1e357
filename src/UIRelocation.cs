/*
 * Lays out the active objects in a row or column centered on zero along the chosen axis. Each step
 * is the first object's size plus Interval. Inactive objects are skipped and keep their old
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRelocation : MonoBehaviour
{
    [SerializeField] float Interval;
    [SerializeField] Direction _Direction;
    [SerializeField] GameObject[] Objects;
    Vector2 Size = new Vector2();

    [System.Serializable]
    enum Direction
    {
        Horizontal,
        Vertical
    }

    public void Reposition()
    {
        if(Objects.Length == 0)
        {
            return;
        }
        // The step size comes from the first listed object even when that object is inactive.
        Size = Objects[0].GetComponent<RectTransform>().sizeDelta;
        List<GameObject> objList = new List<GameObject>();
        for (int i = 0; i < Objects.Length; i++)
        {
            if (Objects[i].activeSelf)
            {
                objList.Add(Objects[i]);
            }
        }
        int count = objList.Count;
        if(count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            // Even counts use half steps, so 4 objects get -1.5, -0.5, 0.5 and 1.5. Odd counts use
            // integer division truncated toward zero, so 3 objects get -1, 0 and 1.
            if (count % 2 == 0)
            {
                SetPosition(objList[i], (count - 1f) / -2f + i);
            }
            else
            {
                SetPosition(objList[i], count / -2 + i);
            }
        }
    }

    private void SetPosition(GameObject obj, float pos)
    {
        switch (_Direction)
        {
            case Direction.Horizontal:
                TransformUtil.SetLocalPositionX(obj.transform, pos * (Size.x + Interval)); break;
            case Direction.Vertical:
                TransformUtil.SetLocalPositionY(obj.transform, pos * (Size.y + Interval)); break;
        }
    }
}
