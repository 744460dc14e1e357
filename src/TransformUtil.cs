/*
 * Extension setters that change one axis of a Transform's world position, local position, local
 * scale or local rotation and keep the other two. Each setter reads the current vector and writes
 * back a whole new one. Other helpers copy one Transform's local values onto another and reset
 * local values to identity.
 */
using UnityEngine;

public static class TransformUtil {

	public static void SetTranformLocal(this Transform t, Transform o)
	{
		t.SetLocalPositionX (o.transform.localPosition.x);
		t.SetLocalPositionY (o.transform.localPosition.y);
		t.SetLocalPositionZ (o.transform.localPosition.z);
		t.SetLocalScaleX (o.transform.localScale.x);
		t.SetLocalScaleY (o.transform.localScale.y);
		t.SetLocalScaleZ (o.transform.localScale.z);
		// Each rotation setter rebuilds the rotation from t's current localEulerAngles, so these
		// three calls run in X, Y, Z order and each one sees the result of the call before it.
		t.SetLocalRotationX (o.transform.localEulerAngles.x);
		t.SetLocalRotationY (o.transform.localEulerAngles.y);
		t.SetLocalRotationZ (o.transform.localEulerAngles.z);
	}

	/// <summary>
	/// Works in world space, so the result does not depend on the parent, unlike the local setters
	/// below.
	/// </summary>
	public static void SetPositionX(this Transform t, float x)
	{
		t.position = new Vector3(x, t.position.y, t.position.z);
	}
	
	public static void SetPositionY(this Transform t, float y)
	{
		t.position = new Vector3(t.position.x, y, t.position.z);
	}
	
	public static void SetPositionZ(this Transform t, float z)
	{
		t.position = new Vector3(t.position.x, t.position.y, z);
	}
	
	public static void SetLocalPositionX(this Transform t, float x)
	{
		t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
	}
	
	public static void SetLocalPositionY(this Transform t, float y)
	{
		t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);
	}
	
	public static void SetLocalPositionZ(this Transform t, float z)
	{
		t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z);
	}
	
	public static void SetLocalScaleX(this Transform t, float x)
	{
		t.localScale = new Vector3(x, t.localScale.y, t.localScale.z);
	}
	
	public static void SetLocalScaleY(this Transform t, float y)
	{
		t.localScale = new Vector3(t.localScale.x, y, t.localScale.z);
	}
	
	public static void SetLocalScaleZ(this Transform t, float z)
	{
		t.localScale = new Vector3(t.localScale.x, t.localScale.y, z);
	}
	
	/// <summary>
	/// Despite the name, this sets the local rotation and replaces all three angles at once.
	/// </summary>
	public static void SetRotation(this Transform t, float x, float y, float z)
	{
		t.transform.localRotation = Quaternion.Euler(x,y,z);
	}

	public static void SetLocalRotationX(this Transform t, float x)
	{
		t.transform.localRotation = Quaternion.Euler(x, t.localEulerAngles.y, t.localEulerAngles.z);
	}
	
	public static void SetLocalRotationY(this Transform t, float y)
	{
		t.transform.localRotation = Quaternion.Euler(t.localEulerAngles.x, y, t.localEulerAngles.z);
	}
	
	public static void SetLocalRotationZ(this Transform t, float z)
	{
		t.transform.localRotation = Quaternion.Euler(t.localEulerAngles.x, t.localEulerAngles.y, z);
	}

	/// <summary>
	/// Zero local position and rotation with unit scale make t match its parent's space.
	/// </summary>
	public static void ReSetLocalAll(this Transform t)
	{
		t.localPosition = Vector3.zero;
		t.localEulerAngles = Vector3.zero;
		t.localScale = Vector3.one;
	}
}
