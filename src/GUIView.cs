/*
 * Base classes and a factory for views that show one data item on a GameObject.
 * GUIViewCreater.Create gets or adds the view component on an object and calls Init with the
 * component names. GUIView<DataType> then redraws through SyncDataToUI whenever Data is set and
 * shows or hides the object through Visible. Clone copies the base object beside the original and
 * initializes the copy's view with the same names.
 */
using UnityEngine;
using System;

public abstract class InitializeGUIView : MonoBehaviour
{
    public abstract void Init(GameObject baseObject , string[] componentNames);
}

public abstract class GUIView<DataType> : InitializeGUIView
{
    protected int _index = -1;
    protected DataType _data;
    public abstract void SyncDataToUI();
    protected GameObject _baseObject;
    protected string[] _compomentNames;
    protected bool _isInit = false;
    protected bool _visible = false;
    public virtual int Index
    {
        get
        {
            return _index;
        }
        set
        {
            _index = value;
        }
    }

    public virtual DataType Data
    {
        get
        {
            return _data;
        }
        set
        {
            // Null is ignored, so the old data and UI stay; for a value-type DataType this check
            // never matches.
            if (value == null)
                return;
            _data = value;
            SyncDataToUI();
        }
    }

    public virtual bool Visible
    {
        get
        {
            return _visible;
        }
        set
        {
            _visible = value;
            SetVisible(_visible);
        }
    }

    /// <summary>
    /// _baseObject is not assigned here, so SetVisible and Clone depend on an Init override setting
    /// it.
    /// </summary>
    protected void SetVisible(bool visible)
    {
        _baseObject.SetActive(visible);
    }

    public GUIView<DataType> Clone()
    {
        // The copy gets the original's parent, scale, local position and layer; localPosition is
        // set after the parent so it lands in the same place under that parent.
        GameObject newObject = UnityEngine.Object.Instantiate(_baseObject);
        newObject.transform.parent = _baseObject.transform.parent;
        newObject.transform.localScale = _baseObject.transform.localScale;
        newObject.transform.localPosition = _baseObject.transform.localPosition;
        newObject.layer = _baseObject.layer;
        // Requires the copied object to carry a GUIView<DataType> component; the copy is
        // initialized, but its Data and Visible are not set.
        GUIView<DataType> newView = newObject.GetComponent(typeof(GUIView<DataType>)) as GUIView<DataType>;
        newView.Init(newObject , _compomentNames);
        return newView;
    }
}

public class GUIViewCreater
{
    public static T Create<T>(GameObject baseObject , string[] componentNames = null) where T : InitializeGUIView , new()
    {
        // Reuses an existing component of type T, so calling Create twice on one object
        // re-initializes the same view.
        T result = baseObject.GetComponent<T>();
        if (result == null)
            result = baseObject.AddComponent<T>();
        result.Init(baseObject , componentNames);

        return result;
    }
}
