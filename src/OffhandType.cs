/// <summary>
/// Has no named values, so a field of this type holds 0 unless an integer is cast to it.
/// </summary>
public enum OffhandType
{
}
