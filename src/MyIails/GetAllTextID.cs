/*
 * Contract for returning every text ID an implementer uses, as a uint array.
 */
using UnityEngine;


namespace MyIails
{
	public interface GetAllTextID
	{
		uint[] GetAllTextID();
	}
}
