/*
 * Exception for HRESULTs in one code range. ThrowIfFailed throws it for facility 4 with a low word
 * of 512 to 667, using the InvalidRange message, and hands other failures to ComInteropException.
 */
using System;
using System.Runtime.InteropServices;

public class ComRangeException : COMException
{
    public ComRangeException(string message, int errorCode) : base(message, errorCode)
    {
    }

    public ComRangeException(string message, Exception inner) : base(message, inner)
    {
    }

    public ComRangeException(string message) : base(message)
    {
    }

    public ComRangeException()
    {
    }

    public static void ThrowIfFailed(int hresult)
    {
        if (hresult < 0)
        {
            int facility = hresult >> 16 & 8191;
            int code = hresult & 65535;
            // For example, 0x80040200 has facility 4 and code 512, so it throws here, while
            // 0x800402A0 has code 672 and falls through.
            if (facility == 4 && code >= 512 && code <= 667)
            {
                throw new ComRangeException(string.Format(StringResources.GetString(StringResources.ResourceKey.InvalidRange), hresult), hresult);
            }
            ComInteropException.ThrowIfFailed(hresult);
        }
    }
}
