using System;

namespace Scribbles.Exceptions
{
    /// <summary>
    /// This exception is thrown when a mark is
    /// attempted to be placed on an empty line. These kinds of
    /// notemarks cannot be performed on empty lines.
    /// </summary>
    public class EmptyLineException : Exception
    {
        private string _msg;

        /// <summary>
        /// The line number goes into the message as given, with no change between 0-based and
        /// 1-based numbering.
        /// </summary>
        public EmptyLineException(int lineNum)
        {
            _msg = "Line " + lineNum + " is empty.";
        }

        public override string Message
        {
            get { return _msg; }
        }
    }
}
