/*
 * Turns delegates into IDisposable objects so setup and teardown can be paired in a using block.
 * The two-argument Create runs the setup at once and returns a handle whose Dispose runs the
 * teardown.
 */
using System;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DopCommon
{
    public static class Disposable
    {
        private class DisposableHolder : IDisposable
        {
            private readonly Action action;

            public DisposableHolder(Action action)
            {
                this.action = action;
            }

            public void Dispose()
            {
                this.action();
            }    
        }

        public static IDisposable Create([NotNull] Action disposeAction)
        {
            return new DisposableHolder(disposeAction);
        }

        public static IDisposable Create([NotNull]Action createAction, [NotNull]Action disposeAction)
        {
            createAction();
            return Create(disposeAction);
        }
    }
}
