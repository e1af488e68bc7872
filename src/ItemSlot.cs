/// <summary>
/// Equipment slots, saved and sent to the server as ints. Weapon1 is the same slot as Weapon.
/// None is -1, the value the server and the save data use for "no slot, pick one".
/// </summary>
public enum ItemSlot
{
    Weapon,
    Helm,
    Chest,
    Ring1,
    Ring2,
    None = -1,
    Weapon1 = Weapon
}
