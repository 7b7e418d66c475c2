// The library's name for ComInteropException in 001 is an alias there; the tests use it too.
global using ExternalFault = ComInteropException;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Xunit;

// The string table is process-wide: these tests run one after another.
public class CoreTests
{
    private const int EFail = unchecked((int)0x80004005);
    private static readonly Assembly Words = typeof(CoreTests).Assembly;
    private static readonly CultureInfo German = new CultureInfo("de");

    [Fact]
    public void FailureCodesBecomeTypedExceptions()
    {
        StringResources.InitializeDefault();
        int range = unchecked((int)0x80040200), failure = unchecked((int)0x88760001);
        Assert.Equal(range, Assert.Throws<ComRangeException>(() => ComRangeException.ThrowIfFailed(range)).ErrorCode);
        Assert.Equal(failure, Assert.Throws<ComFailureException>(() => ComFailureException.ThrowIfFailed(failure)).ErrorCode);
        var general = Assert.Throws<ComInteropException>(() => ComRangeException.ThrowIfFailed(EFail));
        Assert.Equal(EFail, ExternalFault.ToHResult(general));
        Assert.Throws<ComInteropException>(() => ExternalFault.a(EFail));
        ComRangeException.ThrowIfFailed(1);
        ComFailureException.ThrowIfFailed(0);
        ComInteropException.ThrowIfFailed(0);
        ExternalFault.a(0);
    }

    [Fact]
    public void RegistryRefusesTypesItCannotBuild()
    {
        TypeRegistry.RegisterTypes();
        TypeRegistry.RegisterTypes();
        Assert.Throws<ArgumentException>(() => ComInteropException.RegisterComType(Guid.NewGuid(), typeof(InvalidOperationException)));
        Assert.Throws<ArgumentException>(() => ComInteropException.RegisterComType(Guid.NewGuid(), typeof(ComInteropException)));
        Assert.Throws<ArgumentException>(() => ComInteropException.RegisterComType(Guid.NewGuid(), typeof(CodedException)));
        ComInteropException.RegisterComType(Guid.NewGuid(), typeof(FinalRegistration));
    }

    [Fact]
    public void CodedExceptionPrintsCodeChecksumDetailMessage()
    {
        Assert.Equal("FFFFFFFF:00000083::AB", new CodedException("AB", -1).ToString());
        int status = ExternalFault.Record(10, "AB", "Table");
        Assert.True(status < 0);
        var recorded = Assert.Throws<CodedException>(() => ExternalFault.Throw(status));
        Assert.Equal("0000000A:00000083:Table:AB", recorded.ToString());
    }

    [Fact]
    public void StringTableReadsTheAssemblysWords()
    {
        StringResources.Initialize(Words, German);
        Assert.Equal("test busy, de", StringResources.GetString(StringResources.ResourceKey.Busy));
        Assert.Equal("test load failed: {0}", StringResources.Get(StringResources.Id.LoadFailed));
        Assert.Equal("<<null string>>", StringResources.GetString(StringResources.ResourceKey.Overflow));
        Assert.Equal("<<null string>>", StringResources.Get(StringResources.Id.SaveFailed));
    }

    [Fact]
    public void StartAllLoadsTheStringTableAndStopAllReleasesIt()
    {
        Bootstrapper.StartAll();
        Assert.Equal("<<null string>>", StringResources.GetString(StringResources.ResourceKey.Busy));
        Bootstrapper.StopAll();
        Assert.Throws<NullReferenceException>(() => StringResources.GetString(StringResources.ResourceKey.Busy));
    }

    [Fact]
    public void TablesFallBackToNeutralAndKeepTheFirstRegistration()
    {
        var table = new ResourceTable("StringResources", Words, German);
        Assert.Equal("test busy, de", table["Busy"]);
        Assert.Equal("test timeout, neutral only", table["Timeout"]);
        Assert.Throws<KeyNotFoundException>(() => table["Nowhere"]);
        var manager = new LocalizationManager();
        manager.Register("StringResources", Words);
        manager.Register("StringResources", typeof(ResourceTable).Assembly);
        Assert.Equal("test timeout, neutral only", manager.Translate("Timeout", "StringResources"));
        Assert.Null(manager.Translate("Nowhere", "StringResources"));
    }

    [Fact]
    public void TreeNodesCompareByReferenceOrFileId()
    {
        Guid fileId = Guid.NewGuid();
        using (var tree = new ExtendedResourceTree())
        {
            Assert.Null(tree.RootFolder);
            Assert.Null(tree.GetRootItem());
            Assert.Null(tree.GetCurrentItem());
            var folder = new ResourceTree.Folder(tree, null, "root", 1, Guid.NewGuid());
            var item = new ExtendedResourceTree.ExtendedFileItem(folder, "a", 2, fileId);
            folder.Children.Add(item);
            Assert.Same(folder, item.Parent);
            Assert.Equal(AccessLevel.None, item.AccessLevel);
            Assert.True(ResourceTree.FileItem.Equal(item, new ResourceTree.FileItem(folder, "b", 3, fileId)));
            Assert.True(ResourceTree.FileItem.NotEqual(item, new ResourceTree.FileItem(folder, "a", 2, Guid.NewGuid())));
            Assert.False(ResourceTree.FileItem.SameFile(item, null));
            Assert.True(ResourceTree.FileItem.SameFile(null, null));
        }
    }

    [Fact]
    public void RecordsAndHoldersCopyFieldByField()
    {
        var full = new FullRecord { Size = 7, Priority = 2 };
        Assert.Equal(Permission.None, full.Kind);
        Assert.Equal(AccessFlags.None, full.Category);
        Assert.Equal(Steps.None, full.Mode);
        var copy = (FullRecord)full.Clone();
        Assert.NotSame(full, copy);
        Assert.Equal(7, copy.Size);
        Assert.Equal(2, copy.Priority);
        var linked = (LinkedRecord)new LinkedRecord { Version = 3 }.Clone();
        Assert.Equal(3, linked.Version);
        using (var holder = new ClonedHolder<FullRecord>(full, 0, 1, 2, 3))
        {
            Assert.NotSame(full, holder.Record);
            Assert.Equal(7, holder.Record.Size);
        }
        Assert.Equal(Order.Default, new DefaultValue().Kind);
        Assert.Equal(Order.Double, new DoubleValue(1.5).Kind);
        Assert.Equal(Order.LongDouble, new LongDoubleValue(1, 1.5).Kind);
        Assert.Equal(Order.Complex, new ComplexValue(Importance.High, 1.5, true, 2).Kind);
    }

    [Fact]
    public void MergeOrsFlagsAndDropsRepeats()
    {
        var first = new SummaryInfo { HasWarningsFlag = true, KeysValue = "k", NotesValue = "n1", TagsValue = "t" };
        var second = new SummaryInfo { HasErrorsFlag = true, KeysValue = "k", NotesValue = "n2", TagsValue = "t" };
        SummaryInfo merged = SummaryMerger.Merge(new[] { first, second });
        Assert.True(merged.HasWarnings);
        Assert.True(merged.HasErrors);
        Assert.Equal("k", merged.Keys);
        Assert.Equal("n1;n2", merged.Notes);
        Assert.Equal("t", merged.Tags);
    }

    [Fact]
    public void ScopedLocksHoldAndRelease()
    {
        object gate = new object();
        using (new MonitorLock(gate))
        using (new ScopeGuard(gate))
        {
            Assert.True(Monitor.IsEntered(gate));
        }
        Assert.False(Monitor.IsEntered(gate));
        var rw = new ReaderWriterLock();
        using (new ReaderLockGuard(rw))
        {
            Assert.True(rw.IsReaderLockHeld);
        }
        using (new WriterLockGuard(rw))
        {
            Assert.True(rw.IsWriterLockHeld);
        }
        Assert.False(rw.IsReaderLockHeld || rw.IsWriterLockHeld);
    }

    [Fact]
    public void WriteScopeInsideReadScopeGivesTheReadLockBack()
    {
        var rw = new ReaderWriterLock();
        using (new ReadLockScope(rw))
        {
            using (new WriteLockScope(rw))
            {
                Assert.True(rw.IsWriterLockHeld);
            }
            Assert.True(rw.IsReaderLockHeld);
            Assert.False(rw.IsWriterLockHeld);
        }
        Assert.False(rw.IsReaderLockHeld);
    }

    [Fact]
    public void EngineOptionsReadBackWhatWasSet()
    {
        NativeOptions.DefaultAttributes = Attributes.Bit0 | Attributes.Bit2;
        Assert.Equal(Attributes.Bit0 | Attributes.Bit2, NativeOptions.DefaultAttributes);
    }
}
