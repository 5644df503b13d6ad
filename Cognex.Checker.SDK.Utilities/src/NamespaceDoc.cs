/*
 * Declares an empty internal class with no members in this namespace.
 */
namespace Cognex.Checker.SDK.Utilities
{
    internal class NamespaceDoc
    {
    }
}
