/*
 * Advances AniControl's attack combo each time the Animator enters a state tagged atk. This needs
 * AniControl on the same GameObject as the Animator.
 */
using UnityEngine;

public class AniStateMachine : StateMachineBehaviour
{
    private AniControl aniCtrl;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        aniCtrl = animator.gameObject.GetComponent<AniControl>();
        if (!aniCtrl)
        {
            return;
        }
        if (stateInfo.IsTag("atk"))
        {
            aniCtrl.SetAtkIndex(aniCtrl.AtkIndex + 1);
            if (aniCtrl.AtkQueue.Count > 0)
            {
                int value = (int)aniCtrl.AtkQueue.Dequeue();
                // Repeating the current atk value could not trigger a new transition, so it ends
                // the combo instead. An empty queue resets atk to 0 and ends the combo as well.
                if (value == animator.GetInteger("atk"))
                {
                    animator.SetBool("atkend", true);
                }
                else
                {
                    animator.SetInteger("atk", value);
                }
            }
            else
            {
                animator.SetInteger("atk", 0);
                animator.SetBool("atkend", true);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }
}
