/*
 * Exception type that carries only a message.
 */
using System;

namespace psadumpagent
{
    public class BUException : Exception
    {
        public BUException(string message) : base(message)
        {
        }
    }
}
