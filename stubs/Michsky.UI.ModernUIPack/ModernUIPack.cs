// Stand-in for the Modern UI Pack widget library: the scripts only import its namespace.
namespace Michsky.UI.ModernUIPack
{
    internal class ModernUIPack
    {
    }
}
