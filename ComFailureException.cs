/*
 * Exception for failed HRESULTs. ThrowIfFailed does nothing for non-negative codes. It turns a
 * failure in facility 2166 or 2168 into this type, with the localized InvalidInstance message
 * holding the code and its text, and passes every other failure to ComInteropException.
 */
using System;
using System.Runtime.InteropServices;

public class ComFailureException : COMException
{
    public ComFailureException(string message, int errorCode) : base(message, errorCode)
    {
    }

    public ComFailureException(string message, Exception inner) : base(message, inner)
    {
    }

    public ComFailureException(string message) : base(message)
    {
    }

    public ComFailureException()
    {
    }

    public static unsafe void ThrowIfFailed(int hresult)
    {
        if (hresult < 0)
        {
            // This takes bits 16 to 28. For 0x88760001, the arithmetic shift gives 0xFFFF8876 and
            // the mask leaves 0x876, which is 2166.
            switch (hresult >> 16 & 8191)
            {
            case 2166:
            case 2168:
                throw new ComFailureException(string.Format(StringResources.GetString(StringResources.ResourceKey.InvalidInstance), hresult, new string(Module1.GetHResultText(hresult))), hresult);
            default:
                ComInteropException.ThrowIfFailed(hresult);
                break;
            }
        }
    }
}
