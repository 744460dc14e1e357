/*
 * A concrete limited-product handler that adds nothing to its base.
 */
using GameDLL;
using UnityEngine;

public class LimitedProudct : LimitedProudctBase
{
    public LimitedProudct()
    {
        
    }
}
