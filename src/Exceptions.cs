using System;

namespace SSLApi.Common.Exceptions
{
    /// <summary>
	/// Root exception type for all managed code that we place in the
	/// SSLApi.
	/// </summary>
	[Serializable]
	public class SSLException : System.ApplicationException
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message to use</param>
        /// <param name="error">Error number to include in the message</param>
        public SSLException(string message, UInt32 error) : base(message + Convert.ToString(error)) {}

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		/// <param name="innerException">
		/// A reference to the inner exception, that is, the reason for
		/// why this exception is being thrown
		/// </param>
		public SSLException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		public SSLException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public SSLException()
		{
		}
	}

	/// <summary>
	/// Indicates the server prematurely disconnected from the client
	/// </summary>
	[Serializable]
	public sealed class SSLServerDisconnectedException : SSLException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		/// <param name="innerException">
		/// A reference to the inner exception, that is, the reason for
		/// why this exception is being thrown
		/// </param>
		public SSLServerDisconnectedException(string message, Exception innerException) :
				base(message, innerException)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		public SSLServerDisconnectedException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public SSLServerDisconnectedException()
		{
		}
	}

	/// <summary>
	/// Indicates the server encountered some other read error.
	/// </summary>
	[Serializable]
	public sealed class SSLReadException : SSLException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		/// <param name="innerException">
		/// A reference to the inner exception, that is, the reason for
		/// why this exception is being thrown
		/// </param>
		public SSLReadException(string message, Exception innerException) :
				base(message, innerException)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		public SSLReadException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public SSLReadException()
		{
		}

	}

	/// <summary>
	/// Indicates the server encountered a send error
	/// </summary>
	[Serializable]
	public sealed class SSLSendException : SSLException
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message to use</param>
        /// <param name="error">Error number to include in the message</param>
        public SSLSendException(string message, UInt32 error) : base(message + Convert.ToString(error)) {}

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		/// <param name="innerException">
		/// A reference to the inner exception, that is, the reason for
		/// why this exception is being thrown
		/// </param>
		public SSLSendException(string message, Exception innerException) :
				base(message, innerException)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		public SSLSendException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public SSLSendException()
		{
		}
	}

	/// <summary>
	/// Indicates the server failed to retrieve the ClientID in FindExistingClientID
	/// </summary>
	[Serializable]
	public sealed class SSLServerFailedToFindExistingClientID : SSLException
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Message to use</param>
        /// <param name="error">Error number to include in the message</param>
        public SSLServerFailedToFindExistingClientID(string message, UInt32 error) : base(message + Convert.ToString(error)) {}

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		/// <param name="innerException">
		/// A reference to the inner exception, that is, the reason for
		/// why this exception is being thrown
		/// </param>
		public SSLServerFailedToFindExistingClientID(string message, Exception innerException) :
				base(message, innerException)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="message">
		/// The message to use for this exception
		/// </param>
		public SSLServerFailedToFindExistingClientID(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public SSLServerFailedToFindExistingClientID()
		{
		}
	}
}
