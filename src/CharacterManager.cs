/*
 * Component whose empty Start does nothing and which holds no state.
 */
using TMPro;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;
using GameSparks;
using ElvaRia.Api.Responses;

public class CharacterManager : MonoBehaviour
{
    void Start()
    {
    }
}
