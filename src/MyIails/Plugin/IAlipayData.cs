/*
 * Supplies the APPID, Key, ProjectName and Seller strings for a payment plugin.
 */
using LitJson;

namespace MyIails.Plugin
{
    public interface IAlipayData
    {
        string APPID { get; }
        string Key { get; }
        string ProjectName { get; }
        string Seller { get; }
    }
}
