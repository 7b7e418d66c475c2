using System;

/// <summary>
/// ErrorEventArgs under the name and accessor the WPF front end uses.
/// </summary>
public class ExceptionEventArgs : ErrorEventArgs
{
    public ExceptionEventArgs(Exception exception) : base(exception)
    {
    }

    public Exception GetException()
    {
        return Error;
    }
}
