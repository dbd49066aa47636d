using UnityEngine;

/// <summary>
/// Something that reacts to entering and leaving water.
/// </summary>
public interface IWaterAffectable
{
    void OnEnterWater(GameObject waterSource);
    void OnExitWater(GameObject waterSource);
}
