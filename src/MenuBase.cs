using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Base of the Facebook test menus: each menu draws its controls in GetGui every OnGUI pass, and
/// the answer of the last call is kept in LastResponse.
/// </summary>
public abstract class MenuBase : MonoBehaviour
{
    protected string LastResponse = string.Empty;

    protected abstract void GetGui();

    void OnGUI()
    {
        GUILayout.Label(LastResponse);
        GetGui();
    }

    protected bool Button(string label)
    {
        return GUILayout.Button(label);
    }

    protected void LabelAndTextField(string label, ref string text)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        text = GUILayout.TextField(text);
        GUILayout.EndHorizontal();
    }

    protected void HandleResult(IResult result)
    {
        if (result == null)
            LastResponse = "Null Response";
        else if (!string.IsNullOrEmpty(result.Error))
            LastResponse = "Error Response:\n" + result.Error;
        else if (result.Cancelled)
            LastResponse = "Cancelled Response:\n" + result.RawResult;
        else
            LastResponse = "Success Response:\n" + result.RawResult;
    }
}
