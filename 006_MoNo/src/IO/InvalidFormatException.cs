/*
 * Raised when stored binary data carries an impossible count or size.
 */
using System;

namespace MoNo.IO
{
    public class InvalidFormatException : Exception
    {
        public InvalidFormatException()
        {
        }
    }
}
