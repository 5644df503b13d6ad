/*
 * Keeps the delegate passed at construction and invokes it on every Dispose call, so disposing
 * twice runs it twice.
 */
using System;

namespace Cognex.Utilities
{
    public sealed class DisposableAction : IDisposable
    {
        private Action action_;

        public DisposableAction( Action action )
        {
            if ( action == null )
            {
                throw new ArgumentNullException( "action" );
            }

            action_ = action;
        }

        public void Dispose()
        {
            // Cannot be null, because the constructor rejects a null action.
            action_();
        }
    }
}
