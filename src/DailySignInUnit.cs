/*
 * Shows one row of daily sign-in days in a grid. On Awake the row makes sure it has one child per
 * view slot by cloning the first SignInUnit child, then wraps every child in a SignInUnitView.
 * UpdateUnit maps its row index to sign-in data indices and hides slots beyond the data count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class DailySignInUnit : UIBehaviour, IUnitSetup
{
    public SignInUnitView[] signInUnitViews;
    private UI087_DailySignIn _DailySignInUI;
    private int signInIndex;
    private SignInData signInData;
    private SignInUnitView signUint;

    /// <summary>
    /// The number of days per row. Awake replaces the default of 7 with the length of
    /// signInUnitViews.
    /// </summary>
    private int oneLineMaxAmount = 7;

    protected override void Awake()
    {
        base.Awake();
        _DailySignInUI = MonoSingleton<UGUIManager>.Inst.GetUIComponent((int)EUINum.UI087) as UI087_DailySignIn;
        oneLineMaxAmount = signInUnitViews.Length;
        // Cloning happens only when the row has fewer children than slots, so a row set up with
        // all its children is not cloned again.
        if (this.gameObject.transform.childCount < oneLineMaxAmount)
        {
            string SignInUnitName = "SignInUnit";
            GameObject prefabObject = this.gameObject.transform.FindChild(SignInUnitName).gameObject;

            GameObject cloneObj;
            for (int i = 1; i < oneLineMaxAmount; i++)
            {
                cloneObj = GFunction.CloneObject(prefabObject, string.Format(SignInUnitName + "_{0}", i));
                // Each clone is moved i * 90 units to the right, so clone 3 sits 270 units right
                // of where it was created.
                cloneObj.transform.localPosition += Vector3.right * (i * 90);
            }
        }
        // The loop runs over every child and writes into signInUnitViews by index, so the child
        // count must not exceed the array length.
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            GameObject go = this.gameObject.transform.GetChild(i).gameObject;
            signInUnitViews[i] = GUIViewCreater.Create<SignInUnitView>(go);
        }
    }

    public GameObject Unit
    {
        get { return this.gameObject; }
    }

    public void UpdateUnit(int count)
    {
        bool IsActive = false;
        for (int i = 0; i < oneLineMaxAmount; i++)
        {
            // Row count with 7 slots covers indices count * 7 to count * 7 + 6. For example, row
            // 2, slot 3 is sign-in index 17.
            signInIndex = count * oneLineMaxAmount + i;
            IsActive = signInIndex < Singleton<DailySignInSys>.Inst.GetSignInDataCount();
            signUint = signInUnitViews[i];
            // Slots past the data count are hidden without new data, so they keep stale Data that
            // is not shown.
            signUint.Visible = IsActive;
            if (IsActive)
            {
                signUint.Data = Singleton<DailySignInSys>.Inst.GetSignInData(signInIndex);
            }
        }
    }
}
