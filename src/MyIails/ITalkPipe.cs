/*
 * Steps for presenting one talk entry: placing, ordering, showing, rotating and animating models,
 * hiding unused ones and naming. Each step takes sTalkInfo by ref, and the hide, animate and name
 * steps also take the previous entry.
 */
using UnityEngine;
using MyIails;

namespace MyIails
{
	public interface ITalkPipe
	{
		void SetModelOffset(ref sTalkInfo info);

		void SetModelLocateSible(ref sTalkInfo info);

		void ShowModelInUse(ref sTalkInfo info);

		void SetModelRotation(ref sTalkInfo info);

		void HideModelUnUse(ref sTalkInfo info, ref sTalkInfo lastinfo);

		void PlayAni(ref sTalkInfo info, ref sTalkInfo lastinfo);

		void SetName(ref sTalkInfo info, ref sTalkInfo lastinfo);

		Transform GetModelLocation(ref sTalkInfo info);
	}
}
