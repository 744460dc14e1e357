/*
 * A puzzle slot whose picture shows, and which can be dragged, only once isGet is set true; a
 * texture set earlier stays hidden until then.
 */
using UnityEngine;
using UnityEngine.UI;

class UIPuzzle : DragObject
{
    [SerializeField] RawImage Picture;
    [SerializeField] Text Label;
    bool isget;

    public void SetImage(Texture image)
    {
        Picture.texture = image;
        Picture.enabled = isget;
    }

    public bool isGet
    {
        get
        {
            return isget;
        }
        set
        {
            isget = value;
            Picture.enabled = value;
            Draggable = value;
        }
    }

}
