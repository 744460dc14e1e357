/*
 * Supplies a public key string for Google Play payment data.
 */
using UnityEngine;

namespace MyIails.Plugin.GooglePlayAndIOS
{
    public interface IGoogleCashFlowData
    {
        string PublicKey { get; }
    }
}
