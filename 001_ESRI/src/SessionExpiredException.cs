/*
 * Empty ApplicationException subtype named for expired sessions; it carries an optional message.
 */
using System;

public class SessionExpiredException : ApplicationException
{
    public SessionExpiredException()
    { }

    public SessionExpiredException(string message)
        : base(message)
    { }
}
