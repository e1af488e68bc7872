/*
 * Holds one flag for each stage of five acts, made up of three forts and a castle per act; init
 * copies all twenty flags from another ProgressData.
 */
using UnityEngine;

[CreateAssetMenu]
public class ProgressData : ScriptableObject
{
    public bool Act1Fort1;
    public bool Act1Fort2;
    public bool Act1Fort3;
    public bool Act1Castle;
    public bool Act2Fort1;
    public bool Act2Fort2;
    public bool Act2Fort3;
    public bool Act2Castle;
    public bool Act3Fort1;
    public bool Act3Fort2;
    public bool Act3Fort3;
    public bool Act3Castle;
    public bool Act4Fort1;
    public bool Act4Fort2;
    public bool Act4Fort3;
    public bool Act4Castle;
    public bool Act5Fort1;
    public bool Act5Fort2;
    public bool Act5Fort3;
    public bool Act5Castle;

    

    /// <summary>
    /// This is a field-by-field copy, so any new stage flag must also be added here, or init will
    /// leave it unchanged.
    /// </summary>
    public void init(ProgressData _data)
    {
        Act1Fort1 = _data.Act1Fort1;
        Act1Fort2 = _data.Act1Fort2;
        Act1Fort3 = _data.Act1Fort3;
        Act1Castle = _data.Act1Castle;
        Act2Fort1 = _data.Act2Fort1;
        Act2Fort2 = _data.Act2Fort2;
        Act2Fort3 = _data.Act2Fort3;
        Act2Castle = _data.Act2Castle;
        Act3Fort1 = _data.Act3Fort1;
        Act3Fort2 = _data.Act3Fort2;
        Act3Fort3 = _data.Act3Fort3;
        Act3Castle = _data.Act3Castle;
        Act4Fort1 = _data.Act4Fort1;
        Act4Fort2 = _data.Act4Fort2;
        Act4Fort3 = _data.Act4Fort3;
        Act4Castle = _data.Act4Castle;
        Act5Fort1 = _data.Act5Fort1;
        Act5Fort2 = _data.Act5Fort2;
        Act5Fort3 = _data.Act5Fort3;
        Act5Castle = _data.Act5Castle;
    }
}
