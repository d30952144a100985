using System;

namespace QuataTro.Util
{
    /// <summary>
    /// An application error whose message is built from a format string and its arguments.
    /// </summary>
    public class GEException : ApplicationException
    {
        public GEException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        public GEException(string format, Exception inner, params object[] args)
            : base(string.Format(format, args), inner)
        {
        }

        /// <summary>
        /// Throws ArgumentNullException when the argument is null.
        /// </summary>
        public static void CheckForNullArgument(object argument, string name)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }

    /// <summary>
    /// An error that the program cannot go on from.
    /// </summary>
    public class GEFatalException : GEException
    {
        public GEFatalException(string message)
            : base("{0}", message)
        {
        }
    }
}
