/*
 * Runs each sample call once on fixed input and prints its result to the console, between
 * StartupActions.Initialize and Shutdown. The invariant culture is set first, so any
 * culture-dependent formatting in the calls below prints the same on every machine. The key
 * mapping takes Ctrl+A from Forms to WPF and back, and the failure code is expected to throw and
 * be printed as its exception type and code.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Input;

// A short tour of the library: display formatting, open-file filters, key mapping,
// failure codes and start-up, each on input stated here.
internal static class Program
{
    private static void Main()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        StartupActions.Initialize();
        Console.WriteLine("library started");

        Console.WriteLine("FormatTimecode(3725.5) = " + DvdTimeHelper.FormatTimecode(3725.5));
        Console.WriteLine("FormatDuration(3725.5) = " + DvdTimeHelper.FormatDuration(3725.5));

        DvdTimeHelper.LoadDiscFileLists();
        Console.WriteLine("video filter: " + DvdTimeHelper.VideoFileFilter);
        Console.WriteLine("video extensions: " + string.Join(" ", DvdTimeHelper.VideoExtensions));

        Key key = KeyMap.ToWpfKey(Keys.Control | Keys.A);
        Console.WriteLine("Forms Ctrl+A -> WPF " + key + " -> Forms " + KeyMap.ToFormsKey(key));

        try
        {
            // unchecked is needed because 0x80004005 is above int.MaxValue; stored as an int, it
            // is negative.
            ComFailureException.ThrowIfFailed(unchecked((int)0x80004005));
        }
        catch (Exception e)
        {
            // The cast assumes the thrown exception derives from COMException, and an
            // InvalidCastException would follow otherwise. X8 prints ErrorCode as eight hex
            // digits.
            Console.WriteLine("0x80004005 -> " + e.GetType().Name + " " + ((System.Runtime.InteropServices.COMException)e).ErrorCode.ToString("X8"));
        }

        StartupActions.Shutdown();
        Console.WriteLine("library stopped");
    }
}
