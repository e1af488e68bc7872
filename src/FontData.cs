/*
 * Asset pairing two TextMeshPro font assets with an integer size modifier.
 */
using UnityEngine;
using TMPro;

[CreateAssetMenu]
public class FontData : ScriptableObject
{
    public TMP_FontAsset MainAsset;
    public TMP_FontAsset PlainAsset;
    public int sizeMod;
}
