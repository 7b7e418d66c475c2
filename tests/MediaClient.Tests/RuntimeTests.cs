/*
 * Covers the runtime helpers: formatting of times, counts and scale ratios, file-dialog filters
 * and extension lists, mapping HRESULTs to exceptions, error logging and folder lookup, native
 * notifications raised as .NET events, and the start-up, shutdown and module load and unload
 * sequence. Tests that change Module1's shared Status or counters restore them in finally blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

// Runs alone: a test sets the engine stand-in's shared status to a failure.
[CollectionDefinition("Runtime", DisableParallelization = true)]
public class RuntimeCollection { }

[Collection("Runtime")]
public unsafe class RuntimeTests
{
    private const int EFail = unchecked((int)0x80004005);

    /// <summary>
    /// Restores the caller's culture even when an assertion throws, and keeps decimal separators in
    /// the expected strings fixed.
    /// </summary>
    private static void InvariantCulture(Action action)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try { action(); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void FormatsTimesDurationsAndCounts()
    {
        InvariantCulture(() =>
        {
            // 3725.5 seconds is 1 hour, 2 minutes and 5.5 seconds: the timecode shows hundredths,
            // FormatHms drops the fraction, and the duration forms give each unit with its suffix.
            Assert.Equal("01:02:05.50", DvdTimeHelper.FormatTimecode(3725.5));
            Assert.Equal("01:02:05", DvdTimeHelper.FormatHms(3725.5));
            Assert.Equal("1es 2et 5eu 50 ", DvdTimeHelper.FormatDuration(3725.5));
            Assert.Equal("1es 2et 5eu", DvdTimeHelper.FormatShortDuration(3725.5));
            Assert.Equal("25eq", DvdTimeHelper.FormatFrameCount(25));
            Assert.Equal("1024er", DvdTimeHelper.FormatSizeCount(1024));
            // The combined forms add the count in parentheses; the long duration keeps its
            // trailing space, so two spaces come before the bracket.
            Assert.Equal("1es 2et 5eu 50  (90 eq)", DvdTimeHelper.FormatTimeAndFrames(3725.5, 90));
            Assert.Equal("1es 2et 5eu (90 eq)", DvdTimeHelper.FormatDurationAndFrames(3725.5, 90));
            Assert.Equal("0eu 25  (10 er)", DvdTimeHelper.FormatDurationAndBytes(0.25, 10));
            var ratio = new ScaleRatio { Numerator = 3, Denominator = 2 };
            // With ratio 3/2, RoundScaledInt maps 10 to 15 and ScaleToDouble maps 15 back to 10.0,
            // so the two apply the ratio in opposite directions.
            Assert.Equal(15, DvdTimeHelper.RoundScaledInt(10, ratio));
            Assert.Equal(10.0, DvdTimeHelper.ScaleToDouble(15, ratio));
            DvdTimeHelper.ComputeScaleFactor(720, 480, 360, 360, 2.0, out int width, out int height);
            Assert.Equal((720, 360), (width, height));
        });
    }

    [Fact]
    public void RoundingEdges()
    {
        InvariantCulture(() =>
        {
            // 59.996 rounds up to a whole minute, so the carry must reach the minutes field
            // instead of showing 60 seconds.
            Assert.Equal("00:01:00.00", DvdTimeHelper.FormatTimecode(59.996));
            // 35999999 seconds is 9999 hours, 59 minutes and 59 seconds, the largest value shown;
            // one second more gives the placeholder.
            Assert.Equal("--:--:--", DvdTimeHelper.FormatHms(36000000));
            Assert.Equal("9999:59:59", DvdTimeHelper.FormatHms(35999999));
            // Leading zero units are skipped, but the seconds part always shows when nothing came before.
            Assert.Equal("0eu 25 ", DvdTimeHelper.FormatDuration(0.25));
            // 125 seconds starts at minutes, while 3605 keeps its zero minutes because hours
            // already came before.
            Assert.Equal("2et 5eu ", DvdTimeHelper.FormatDuration(125));
            Assert.Equal("1es 0et 5eu ", DvdTimeHelper.FormatDuration(3605));
        });
    }

    [Fact]
    public void BuildsFileFiltersAndExtensionLists()
    {
        DvdTimeHelper.LoadDiscFileLists();
        Assert.Equal(new[] { ".mpg", ".mpeg", ".m2v", ".mp2", ".ac3", ".vob", ".vro" }, DvdTimeHelper.MuxedExtensions);
        Assert.Equal(new[] { ".mpg", ".mpeg", ".m2v", ".vob", ".vro" }, DvdTimeHelper.VideoExtensions);
        Assert.Equal(new[] { ".mpg", ".mpeg", ".mp2", ".ac3" }, DvdTimeHelper.AudioExtensions);
        // Each filter takes only part of its list, placed between the same two texts.
        Assert.Equal("FileFilterFormat|*.mpg;*.mpeg|AllFilesFilter", DvdTimeHelper.MuxedFileFilter);
        Assert.Equal("FileFilterFormat|*.m2v|AllFilesFilter", DvdTimeHelper.VideoFileFilter);
        Assert.Equal("FileFilterFormat|*.mp2;*.ac3|AllFilesFilter", DvdTimeHelper.AudioFileFilter);
    }

    [Fact]
    public void FailureCodesBecomeExceptions()
    {
        // A code with no specific mapping keeps its unsigned value and becomes the message Hr plus
        // eight hex digits; zero never throws.
        var e = Assert.Throws<HResultException>(() => Module1.ThrowForHResult(unchecked((int)0x80040005)));
        Assert.Equal(0x80040005u, e.ErrorCode);
        Assert.Equal("Hr80040005", e.Message);
        Module1.ThrowForHResult(0);
        Assert.Throws<NotImplementedException>(() => Module1.ThrowForHResult(unchecked((int)0x80004001)));
    }

    [Fact]
    public void LogsErrorsAndResolvesFolders()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        ErrorLogger.Initialize();
        try
        {
            ErrorLogger.Paths[AppPathKind.Log] = dir;
            // LogException returns the message; a COMException line adds its code in hex brackets,
            // and a CodedException is returned but not written to the file.
            Assert.Equal("first", ErrorLogger.LogException(new InvalidOperationException("first")));
            ErrorLogger.LogException(new COMException("second", unchecked((int)0x80040005)));
            Assert.Equal("coded", ErrorLogger.LogException(new CodedException("coded", 1)));
            string log = File.ReadAllText(Path.Combine(dir, "ErrorLog"));
            Assert.Contains("first (System.InvalidOperationException)", log);
            Assert.Contains("second [80040005] (System.Runtime.InteropServices.COMException)", log);
            Assert.DoesNotContain("coded", log);

            ErrorLogger.Paths[AppPathKind.DataDirectory] = dir;
            Assert.Equal(dir, ErrorLogger.Paths.ResolveDataDirectory());
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            Assert.Equal(Path.Combine(local, "CacheFolderName"), ErrorLogger.Paths.ResolveCacheDirectory());
        }
        finally
        {
            ErrorLogger.Shutdown();
            Directory.Delete(dir, true);
        }
        // Shutdown clears Paths, which Initialize created before the indexer was written.
        Assert.Null(ErrorLogger.Paths);
    }

    [Fact]
    public void EngineNotificationsReachEvents()
    {
        // Handle is the native sink, so each post through Module1 raises the matching event before
        // it returns.
        using (var resource = new ObservableResource())
        {
            RegionChangedEventArgs region = null;
            string message = null;
            ItemEventArgs item = null;
            resource.DataReceived += (s, e) => { Assert.Same(resource, s); region = e; };
            resource.ErrorRaised += (s, e) => message = e.Message;
            resource.StateChanged += (s, e) => item = e;
            var sink = (NativeEventSink*)resource.Handle;

            // The bounds 1 to 4 give Bottom 4, channel 2 gives ChannelInfo.Value2 and the later
            // time 20 gives EndTime; zero means the post succeeded.
            Assert.Equal(0, Module1.PostEventWithTimes(sink, 1, 2, 3, 4, 2, 10, 20));
            Assert.Equal(4, region.Bounds.Bottom);
            Assert.Equal(ChannelInfo.Value2, region.Channel);
            Assert.Equal(20, region.EndTime);
            fixed (char* text = "hello")
                Assert.Equal(0, Module1.PostMessage(sink, text));
            Assert.Equal("hello", message);
            Assert.Equal(0, Module1.PostValue((NativeValueSink*)sink, 5));
            Assert.Equal(EventPayload.Value5, item.Payload);

            // An exception from a handler must not reach the native caller: the post returns a
            // negative code instead.
            resource.StateChanged += (s, e) => throw new InvalidOperationException();
            Assert.True(Module1.PostValue((NativeValueSink*)sink, 1) < 0);
        }
    }

    [Fact]
    public void StartsAndStops()
    {
        StartupActions.Initialize();
        DeviceSession.StartService();
        DeviceSession.RunCheck();
        Assert.True(DeviceSession.TryInitialize());
        // The test never frees this block itself; Shutdown must return true and leave the shared
        // pointer null.
        Module1.sharedService = (NativeService*)Marshal.AllocHGlobal(4);
        Assert.True(DeviceSession.Shutdown());
        Assert.True(Module1.sharedService == null);

        var module = (NativeModule*)Marshal.AllocHGlobal(4);
        Module1.CreateHandle(module);
        try
        {
            // Loading takes one reference; the second unload must leave the count at zero instead
            // of going negative.
            Module1.LoadModule(module);
            Assert.Equal(1, Module1.moduleRefCount);
            Module1.OnDomainUnload(null, EventArgs.Empty);
            Module1.OnDomainUnload(null, EventArgs.Empty);
            Assert.Equal(0, Module1.moduleRefCount);
        }
        finally
        {
            // The exit flag and counter left by load and unload are reset so later tests see their
            // initial values.
            Module1.ResetExitFlag();
            Module1.ResetCounter();
            Module1.FreeHandle(module);
            Marshal.FreeHGlobal((IntPtr)module);
        }
        StartupActions.Shutdown();
    }

    [Fact]
    public void FailingEngineStatusThrowsWhereChecked()
    {
        var module = (NativeModule*)Marshal.AllocHGlobal(4);
        Module1.CreateHandle(module);
        // With Status failing, the checked calls throw ExternalFault, TryInitialize returns false
        // instead, and LoadModule throws without taking a reference.
        Module1.Status = EFail;
        try
        {
            Assert.ThrowsAny<ExternalFault>(() => StartupActions.Initialize());
            Assert.ThrowsAny<ExternalFault>(() => DeviceSession.StartService());
            Assert.ThrowsAny<ExternalFault>(() => DeviceSession.RunCheck());
            Assert.False(DeviceSession.TryInitialize());
            var e = Assert.Throws<ModuleLoadException>(() => Module1.LoadModule(module));
            Assert.Contains("default appdomain", e.Message);
            Assert.Equal(0, Module1.moduleRefCount);
        }
        finally
        {
            Module1.Status = 0;
            Module1.FreeHandle(module);
            Marshal.FreeHGlobal((IntPtr)module);
        }
    }

    [Fact]
    public void DeviceAndRuntimeOptions()
    {
        using (var session = new DeviceSession2())
        {
            session.Enabled = true;
            session.Level = 3;
            Assert.True(session.Enabled);
            Assert.Equal(3, session.Level);
            session.SetOption(true);
            session.CloseSession();
            session.Enabled = false;
            Assert.False(session.Enabled);
        }
        RuntimeFacade.SetLevel(2);
    }
}
