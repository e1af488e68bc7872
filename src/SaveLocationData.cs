using System;

/// <summary>
/// A saved map location. Nothing is stored in it yet.
/// </summary>
[Serializable]
public class SaveLocationData
{
}
