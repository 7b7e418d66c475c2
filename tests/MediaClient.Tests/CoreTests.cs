// The library names ComInteropException ExternalFault through a global alias; the tests use it too.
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
    /// <summary>
    /// unchecked lets this HRESULT literal, which is above int.MaxValue, be stored as a negative
    /// int.
    /// </summary>
    private const int EFail = unchecked((int)0x80004005);
    private static readonly Assembly Words = typeof(CoreTests).Assembly;
    private static readonly CultureInfo German = new CultureInfo("de");

    [Fact]
    public void FailureCodesBecomeTypedExceptions()
    {
        StringResources.InitializeDefault();
        int range = unchecked((int)0x80040200), failure = unchecked((int)0x88760001);
        // Each ThrowIfFailed turns its code into a typed exception that keeps the code in
        // ErrorCode. A code outside what ComRangeException covers falls back to
        // ComInteropException.
        Assert.Equal(range, Assert.Throws<ComRangeException>(() => ComRangeException.ThrowIfFailed(range)).ErrorCode);
        Assert.Equal(failure, Assert.Throws<ComFailureException>(() => ComFailureException.ThrowIfFailed(failure)).ErrorCode);
        var general = Assert.Throws<ComInteropException>(() => ComRangeException.ThrowIfFailed(EFail));
        Assert.Equal(EFail, ExternalFault.ToHResult(general));
        // ExternalFault.a throws on a failing code in the same way ThrowIfFailed does.
        Assert.Throws<ComInteropException>(() => ExternalFault.a(EFail));
        // Non-negative codes count as success: 1 and 0 throw nothing.
        ComRangeException.ThrowIfFailed(1);
        ComFailureException.ThrowIfFailed(0);
        ComInteropException.ThrowIfFailed(0);
        ExternalFault.a(0);
    }

    [Fact]
    public void RegistryRefusesTypesItCannotBuild()
    {
        // Calling RegisterTypes twice shows that a repeated registration does not throw.
        TypeRegistry.RegisterTypes();
        TypeRegistry.RegisterTypes();
        // RegisterComType rejects these three types with ArgumentException, whatever the Guid.
        Assert.Throws<ArgumentException>(() => ComInteropException.RegisterComType(Guid.NewGuid(), typeof(InvalidOperationException)));
        Assert.Throws<ArgumentException>(() => ComInteropException.RegisterComType(Guid.NewGuid(), typeof(ComInteropException)));
        Assert.Throws<ArgumentException>(() => ComInteropException.RegisterComType(Guid.NewGuid(), typeof(CodedException)));
        Guid registered = Guid.NewGuid(), unknown = Guid.NewGuid();
        ComInteropException.RegisterComType(registered, typeof(FinalRegistration));
        int failure = unchecked((int)0x80040300);
        // Module1.NextErrorId sets the interface id the next failure reports. A registered id
        // yields the registered type, and an unknown id yields a plain ComInteropException
        // carrying that id in InterfaceId.
        Module1.NextErrorId = registered;
        Assert.Equal(failure, Assert.Throws<FinalRegistration>(() => ComInteropException.ThrowIfFailed(failure)).ErrorCode);
        Module1.NextErrorId = unknown;
        var plain = Assert.Throws<ComInteropException>(() => ComInteropException.ThrowIfFailed(failure));
        Assert.Equal(failure, plain.ErrorCode);
        Assert.Equal(unknown, plain.InterfaceId);
    }

    [Fact]
    public void CodedExceptionPrintsCodeChecksumDetailMessage()
    {
        // The fields are code, checksum, detail and message, joined by colons. -1 prints as
        // FFFFFFFF, and with no detail the third field stays empty.
        Assert.Equal("FFFFFFFF:00000083::AB", new CodedException("AB", -1).ToString());
        // Record gives a negative status. Throw turns that status back into the CodedException
        // with code 10 (0000000A) and detail Table. The checksum field matches the first case
        // because the message is again AB.
        int status = ExternalFault.Record(10, "AB", "Table");
        Assert.True(status < 0);
        var recorded = Assert.Throws<CodedException>(() => ExternalFault.Throw(status));
        Assert.Equal("0000000A:00000083:Table:AB", recorded.ToString());
    }

    [Fact]
    public void StringTableReadsTheAssemblysWords()
    {
        // With the German culture, Busy comes from the de resources. A key with no text gives the
        // marker string instead of throwing.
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
        // StartAll loads a table in which Busy has no text, so the marker comes back. After
        // StopAll the table is released and a lookup throws NullReferenceException.
        Assert.Equal("<<null string>>", StringResources.GetString(StringResources.ResourceKey.Busy));
        Bootstrapper.StopAll();
        Assert.Throws<NullReferenceException>(() => StringResources.GetString(StringResources.ResourceKey.Busy));
    }

    [Fact]
    public void TablesFallBackToNeutralAndKeepTheFirstRegistration()
    {
        var table = new ResourceTable("StringResources", Words, German);
        Assert.Equal("test busy, de", table["Busy"]);
        // Timeout exists only in the neutral resources, so the German lookup falls back to it. An
        // unknown key throws on the table but gives null through the manager.
        Assert.Equal("test timeout, neutral only", table["Timeout"]);
        Assert.Throws<KeyNotFoundException>(() => table["Nowhere"]);
        var manager = new LocalizationManager();
        manager.Register("StringResources", Words);
        // The second registration under the same name is ignored, so lookups still read the test
        // assembly's words.
        manager.Register("StringResources", typeof(ResourceTable).Assembly);
        Assert.Equal("test timeout, neutral only", manager.Translate("Timeout", "StringResources"));
        Assert.Null(manager.Translate("Nowhere", "StringResources"));
    }

    [Fact]
    public void TreeBuildsFoldersAndFilesAlongIdPaths()
    {
        Guid root = Guid.NewGuid(), music = Guid.NewGuid(), video = Guid.NewGuid(), fileId = Guid.NewGuid();
        using (var tree = new ExtendedResourceTree())
        {
            // Each id array is a path from the root. AddFolder and AddFile walk it and add the new
            // entry under the folder the last id names.
            tree.AddFolder(new[] { root }, "root", 1);
            tree.AddFolder(new[] { root, music }, "music", 2);
            tree.AddFolder(new[] { root, video }, "video", 3);
            tree.AddFile(new[] { root }, "index", 4, Guid.NewGuid());
            tree.AddFile(new[] { root, music }, "a", 5, fileId);
            ResourceTree.Folder rootFolder = tree.RootFolder;
            Assert.Equal(root, rootFolder.FolderId);
            Assert.Null(rootFolder.Parent);
            // Children keep their insertion order, with folders and files mixed.
            Assert.Equal(new[] { "music", "video", "index" }, rootFolder.Children.ConvertAll(child => child.Name));
            var musicFolder = (ResourceTree.Folder)rootFolder.Children[0];
            Assert.Same(rootFolder, musicFolder.Parent);
            Assert.Empty(((ResourceTree.Folder)rootFolder.Children[1]).Children);
            var item = Assert.IsType<ExtendedResourceTree.ExtendedFileItem>(Assert.Single(musicFolder.Children));
            Assert.Same(musicFolder, item.Parent);
            Assert.IsType<ExtendedResourceTree.ExtendedFileItem>(rootFolder.Children[2]);
            // Equal compares files by id alone: name b and size 6 differ from a and 5, but the
            // shared fileId makes them equal.
            Assert.True(ResourceTree.FileItem.Equal(item, new ResourceTree.FileItem(musicFolder, "b", 6, fileId)));
            Assert.True(ResourceTree.FileItem.NotEqual(item, (ResourceTree.FileItem)rootFolder.Children[2]));
            // SameFile treats two nulls as the same file, and null against a file as different.
            Assert.False(ResourceTree.FileItem.SameFile(item, null));
            Assert.True(ResourceTree.FileItem.SameFile(null, null));

            tree.OpenFolder(new[] { root, music });
            tree.OpenFolder(new[] { root, music });
            Assert.Same(musicFolder, tree.CurrentFolder);
            // Opening the same folder twice counts both opens and leaves it as CurrentFolder.
            Assert.Equal(2, musicFolder.openCount);
            // A path through an id that was never added throws KeyNotFoundException, so nothing
            // can be added under a missing parent.
            Assert.Throws<KeyNotFoundException>(() => tree.AddFolder(new[] { root, Guid.NewGuid(), Guid.NewGuid() }, "lost", 7));
        }
    }

    [Fact]
    public void RecordsAndHoldersCopyFieldByField()
    {
        var full = new FullRecord { Size = 7, Priority = 2 };
        // Clone gives a new object that carries the same field values.
        var copy = (FullRecord)full.Clone();
        Assert.NotSame(full, copy);
        Assert.Equal(7, copy.Size);
        Assert.Equal(2, copy.Priority);
        var linked = (LinkedRecord)new LinkedRecord { Version = 3 }.Clone();
        Assert.Equal(3, linked.Version);
        using (var holder = new ClonedHolder<FullRecord>(full, 0, 1, 2, 3))
        {
            // ClonedHolder keeps a clone of the record it is given, not the record itself.
            Assert.NotSame(full, holder.Record);
            Assert.Equal(7, holder.Record.Size);
        }
    }

    [Fact]
    public void MergeOrsFlagsAndDropsRepeats()
    {
        var first = new SummaryInfo { HasWarningsFlag = true, KeysValue = "k", NotesValue = "n1", TagsValue = "t" };
        var second = new SummaryInfo { HasErrorsFlag = true, KeysValue = "k", NotesValue = "n2", TagsValue = "t" };
        // Merge ORs the flags and joins distinct values with semicolons in input order. Equal keys
        // and tags appear once, while the differing notes become n1;n2.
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
        // Both guards enter the same monitor. Monitor is reentrant, so the nested entry does not
        // block, and after both scopes end the lock is fully released.
        using (new MonitorLock(gate))
        using (new ScopeGuard(gate))
        {
            Assert.True(Monitor.IsEntered(gate));
        }
        Assert.False(Monitor.IsEntered(gate));
        var rw = new ReaderWriterLock();
        // Each guard takes its lock on construction and releases it on Dispose, so neither lock is
        // held after the scopes end.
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
            // On the same thread, AcquireWriterLock with an infinite timeout would wait forever
            // while the reader lock is held. A write scope nested in a read scope must therefore
            // hand the reader lock back on exit, which the asserts check.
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
        // DefaultAttributes is static, so this value stays set for any later test in the process.
        NativeOptions.DefaultAttributes = Attributes.Bit0 | Attributes.Bit2;
        Assert.Equal(Attributes.Bit0 | Attributes.Bit2, NativeOptions.DefaultAttributes);
    }
}
