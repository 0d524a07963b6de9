/*
 * Exception type with the three standard constructors, each passing its optional message and inner
 * exception straight to the base Exception.
 */
using System;

namespace DispatchLayer.Contracts.Domain.Exceptions;

public class InvalidBatchLockTokenException : Exception
{
	public InvalidBatchLockTokenException()
	{
	}

	public InvalidBatchLockTokenException(string message)
		: base(message)
	{
	}

	public InvalidBatchLockTokenException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
