using System;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    /// <summary>
    /// Thrown by a manager's Verify when the control is not filled out correctly; the message
    /// tells the user what to correct.
    /// </summary>
    public class VerifyFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyFailedException"/> class.
        /// </summary>
        /// <param name="message">The error message</param>
        public VerifyFailedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VerifyFailedException"/> class.
        /// </summary>
        /// <param name="message">The error message</param>
        /// <param name="innerException">The error that made the verification fail</param>
        public VerifyFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
