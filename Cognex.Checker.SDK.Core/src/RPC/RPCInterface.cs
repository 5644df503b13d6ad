/*
 * A marker attribute that can be applied only to interfaces and carries no data.
 */
using System;

namespace Cognex.Checker.SDK.Core.RPC
{
    [System.AttributeUsage(System.AttributeTargets.Interface)]
    internal class RPCInterface : Attribute
    {
    }
}
