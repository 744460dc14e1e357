using UnityEngine;
using UI_FSMSys;
using X8;
using SenConst;
using ArchData;
using mytool;
using UI_TransformView;

namespace MyIails
{
    /// <summary>
    /// Exposes the model radius as a float.
    /// </summary>
    public interface IModelRadius
    {
        float ModelRadius { get; }
    }
}
