using System;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Thrown when no config manager answers to a source or target type.
    /// </summary>
    public class ManagerNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManagerNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The error message</param>
        public ManagerNotFoundException(string message) : base(message)
        {
        }
    }
}
