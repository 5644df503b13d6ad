/*
 * Declares an empty internal class with no members in the Mathematics namespace.
 */
namespace Cognex.Checker.SDK.Utilities.Mathematics
{
    internal class NamespaceDoc
    {
    }
}
