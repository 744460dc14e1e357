/*
 * Supplies a check code, two URLs and a sandbox flag for a payment plugin.
 */
using LitJson;

namespace MyIails.Plugin
{
    public interface IMyCardData
    {
        string CheckCode { get; }
        string MyCardAddUrl { get; }
        string MyCardAuthUrl { get; }
        bool SandBoxMode { get; }
    }
}
