using System;
using System.ComponentModel;
using System.IO;

namespace ESRI.ArcGIS.Mobile
{
	/// <summary>
	/// Translate a Win32 error code into a specific exception.  Throws a generic
	/// Win32Exception if the error code doesn't match an expected exception type
	/// </summary>
	public static class WindowsExceptionHelper
	{
		private const int ERROR_FILE_NOT_FOUND = 2;
		private const int ERROR_OUTOFMEMORY = 14;
		private const int ERROR_NOT_SUPPORTED = 50;
		private const int ERROR_INVALID_PARAMETER = 87;
		private const int ERROR_FILE_INVALID = 1006;

		/// <summary>
		/// Never returns normally; every path throws, so callers can treat a call as the end of the
		/// method. The mapped exceptions carry only their default messages, not the code.
		/// </summary>
		internal static void ThrowWin32ErrorCode(int errorCode)
		{
			switch (errorCode)
			{
				case ERROR_FILE_NOT_FOUND: throw new FileNotFoundException();
				case ERROR_OUTOFMEMORY: throw new OutOfMemoryException();
				case ERROR_NOT_SUPPORTED: throw new NotSupportedException();
				case ERROR_INVALID_PARAMETER: throw new ArgumentException();
				case ERROR_FILE_INVALID: throw new IOException();
				// Unlisted codes, including zero, keep the original value in Win32Exception so the
				// system message stays available.
				default: throw new Win32Exception(errorCode);
			}
		}
	}
}
