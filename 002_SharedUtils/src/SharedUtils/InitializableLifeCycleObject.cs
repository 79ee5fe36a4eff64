/*
 * Guards a one-way life cycle for derived classes: an object starts uninitialized, Initialize
 * moves it to initialized and Terminate moves it to terminated. Neither step may repeat or run out
 * of order. Initialize throws InvalidOperationException when the object was already initialized or
 * already terminated. Terminate throws unless the object is initialized and not yet terminated.
 */
using System;

namespace SharedUtils
{
    internal class InitializableLifeCycleObject
    {
        private bool terminated = false;

        private bool initialized = false;

        protected void Initialize()
        {
            if (Initialized)
            {
                throw new InvalidOperationException("Não é possível inicializar o objeto já foi inicializado anteriormente.");
            }
            if (Terminated)
            {
                throw new InvalidOperationException("Não é possível inicializar o objeto pois o objeto já foi terminado anteriormente.");
            }
            Initialized = true;
        }

        /// <summary>
        /// Overrides must still call this base method, or the state check is skipped and Terminated
        /// is never set.
        /// </summary>
        protected virtual void Terminate()
        {
            ValidateInicializedOperation();
            Terminated = true;
        }

        private void ValidateInicializedOperation()
        {
            if (!CanCallInitializedOperation)
            {
                throw new InvalidOperationException("Não é possível executar esta operação, objeto não inicializado ou já terminado.");
            }
        }

        private bool CanCallInitializedOperation
        {
            get { return Initialized && !Terminated; }
        }

        public bool Terminated
        {
            get
            {
                return terminated;
            }
            // The internal setters let code in the same assembly change the state without these
            // checks.
            internal set
            {
                terminated = value;
            }
        }

        public bool Initialized
        {
            get
            {
                return initialized;
            }
            internal set
            {
                initialized = value;
            }
        }
    }
}
