/*
 * Coroutines that poll a condition every half second until it is true or a timeout runs out,
 * ending silently either way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class CoroutineUtil
{
	private const float WAIT_TIME = 0.5f; // 0.5秒ごとに監視
	
	/// <summary>
	/// boolFuncの結果が得られるか、タイムアウトするまで待つコルーチン。
	/// </summary>
	/// <returns>The coroutine.</returns>
	/// <param name="boolFunc">Bool func.</param>
	/// <param name="timeout">Timeout.</param>
	public static IEnumerator WaitBool(Func<bool> boolFunc, float timeout)
	{
		if (null == boolFunc)
		{
			D.warn ("boolFunc is null, no wait.");
			yield break;
		}
	
		float t = 0f;
		// The condition is tested before the first wait, and elapsed time is summed in WAIT_TIME
		// steps. With timeout 1.2 it checks at 0, 0.5 and 1.0, then stops at t = 1.5 without a
		// final check.
		while (!boolFunc())
		{
			yield return new WaitForSeconds(WAIT_TIME);
			t += WAIT_TIME;
			if (t >= timeout)
				yield break;
		}
	}

	public static IEnumerator WaitBool(Func<bool> boolFunc)
	{
		if (null == boolFunc)
		{
			D.warn ("boolFunc is null, no wait.");
			yield break;
		}
		
		float t = 0f;
		while (!boolFunc())
		{
			yield return new WaitForSeconds(WAIT_TIME);
			t += WAIT_TIME;
			// This overload has a fixed limit of ten seconds.
			if (t >= 10)
				yield break;
		}
	}
}
