/// <summary>
/// Called by ResManager when the resource it was asked for has loaded.
/// </summary>
public delegate void OnResLoaded<T>(int resId, T res);
