/*
 * Contract for checking a red dot state. The result is reported through an optional bool callback
 * that defaults to null.
 */
using System;


namespace MyIails
{
	public interface IReddotCheck
	{
		void CheckReddot(Action<bool> callback = null);
	}

}
