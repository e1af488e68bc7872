/// <summary>
/// Where an affix comes from: ItemManager's prefixList, suffixList or implixitList.
/// </summary>
public enum PrefixOrSuffix
{
    prefix,
    suffix,
    implixit
}
