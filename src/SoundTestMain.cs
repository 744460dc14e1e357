/*
 * At start, turns off every Inspector-wired listener on child Buttons and Toggles whose target
 * method isn't named "Play", so those controls only trigger Play handlers. GetComponentsInChildren
 * is called without includeInactive, so only active children are affected. The listener call state
 * is changed at runtime.
 */
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR
using UnityEngine;
using UnityEngine.UI;

public class SoundTestMain : MonoBehaviour
{
    void Start()
    {

        this.SetPersistentListenerState();
    }

    void SetPersistentListenerState()
    {
        Button[] AryB = this.gameObject.GetComponentsInChildren<Button>();
        for (int i = 0; i < AryB.Length; i++)
        {
            if (AryB[i] != null)
            {
                int C = AryB[i].onClick.GetPersistentEventCount();
                for (int j = 0; j < C; j++)
                {
                    // The check compares method names only, so any target with a method called
                    // Play stays enabled.
                    if (AryB[i].onClick.GetPersistentMethodName(j) != "Play")
                    {
                        AryB[i].onClick.SetPersistentListenerState(j, UnityEngine.Events.UnityEventCallState.Off);
                    }
                }
            }
        }
        Toggle[] AryT = this.gameObject.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < AryT.Length; i++)
        {
            if (AryT[i] != null)
            {
                int C = AryT[i].onValueChanged.GetPersistentEventCount();
                for (int j = 0; j < C; j++)
                {
                    if (AryT[i].onValueChanged.GetPersistentMethodName(j) != "Play")
                    {
                        AryT[i].onValueChanged.SetPersistentListenerState(j, UnityEngine.Events.UnityEventCallState.Off);
                    }
                }
            }
        }

    }

}
