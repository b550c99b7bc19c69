/*
 * Wraps a server call's outcome. The base type holds only an optional Error, and the generic
 * subclass adds a typed Response.
 */
using System;

namespace Welrora.Windows.Common.Service
{
	public class ServerResponse
	{
		public ServerResponse()
		{
		}

		public ServerResponse(Exception error)
		{
			this.Error = error;
		}

		public Exception Error { get; protected set; }
	}

	public class ServerResponse<T> : ServerResponse
	{
		public ServerResponse(T response)
		{
			this.Response = response;
		}

		/// <summary>
		/// When built from an error, Response keeps its type's default value.
		/// </summary>
		public ServerResponse(Exception error)
		{
			this.Error = error;
		}

		public T Response { get; private set; }
	}
}
