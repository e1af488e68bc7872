// Stand-in for Unity IAP's receipt validation namespace (billing): the scripts only import it.
namespace UnityEngine.Purchasing.Security
{
    internal class Security
    {
    }
}
