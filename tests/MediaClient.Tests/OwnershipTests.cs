/*
 * Checks that each owner of native memory frees it exactly once, ignores a second Dispose and then
 * throws ObjectDisposedException from its accessors. A veto from CanReleaseMemory must leave the
 * pointer and memory in place so a later Dispose can retry. It also checks that the openers reject
 * null or empty paths and report a missing file as a ComInteropException carrying the HRESULT, and
 * that PageReader turns a raw page block into a PageInfo.
 */
using System;
using System.IO;
using Xunit;

public unsafe class OwnershipTests
{
    /// <summary>
    /// Lets a test block release through the CanReleaseMemory hook; the base decides only once Veto
    /// is cleared.
    /// </summary>
    private sealed class VetoingReleaser : MemoryReleaser
    {
        internal bool Veto = true;

        internal VetoingReleaser(NativeMemoryHandle* native) : base(native) { }

        private protected override bool CanReleaseMemory(NativeMemoryHandle* native) => !Veto && base.CanReleaseMemory(native);
    }

    // Disposes twice (the stand-in throws on a second free), then checks the memory is freed and
    // the getter refuses.
    private static void ReleasedOnce(IDisposable owner, void* native, Action getter)
    {
        owner.Dispose();
        owner.Dispose();
        Assert.False(Module1.IsLive(native));
        Assert.Throws<ObjectDisposedException>(getter);
    }

    [Fact]
    public void OwnersReleaseOnceThenThrowObjectDisposed()
    {
        var memory = (NativeMemoryHandle*)Module1.Allocate(16);
        var releaser = new MemoryReleaser(memory);
        ReleasedOnce(releaser, memory, () => { var p = releaser.Pointer; });

        var socket = (SocketHandle*)Module1.Allocate(8);
        var adapter = new SocketAdapter(socket);
        ReleasedOnce(adapter, socket, () => { var p = adapter.Handle; });

        var block = (NativeBlockHandle2*)Module1.Allocate(8);
        var blockHandle = new NativeBlockHandle(block);
        ReleasedOnce(blockHandle, block, () => { var p = blockHandle.Handle; });

        var pointerHandle = new PointerHandle();
        // PointerHandle allocates its own memory, so its Handle is read when the arguments are
        // evaluated, before any Dispose runs.
        ReleasedOnce(pointerHandle, pointerHandle.Handle, () => { var p = pointerHandle.Handle; });

        // Leaves whose Dispose(bool) overrides the renamer cut off from the base release.
        var store = new StringGuidStore();
        // Guid.Empty, null and zero do not matter here, because StoreGuid must throw
        // ObjectDisposedException before it uses its arguments.
        ReleasedOnce(store, store.Handle, () => store.StoreGuid(Guid.Empty, null, 0));
        var counter = new RecordCounter();
        ReleasedOnce(counter, counter.Handle, () => { var p = counter.Handle; });
    }

    [Fact]
    public void VetoedReleaseKeepsThePointerForARetry()
    {
        var memory = (NativeMemoryHandle*)Module1.Allocate(16);
        var releaser = new VetoingReleaser(memory);
        // While vetoed, Dispose must not mark the object disposed, or the later call in
        // ReleasedOnce would not free the memory.
        releaser.Dispose();
        Assert.True(releaser.Pointer == memory);
        Assert.True(Module1.IsLive(memory));

        releaser.Veto = false;
        ReleasedOnce(releaser, memory, () => { var p = releaser.Pointer; });
    }

    [Fact]
    public void OpenersOpenExistingPathsAndRejectNullOrMissingOnes()
    {
        string file = Path.GetTempFileName();
        string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        try
        {
            using (var opener = new FileOpener())
            {
                opener.OpenPath(file);
            }
            DiscOpener.Open(file).Dispose();

            Assert.Throws<ArgumentNullException>(() => DiscOpener.Open(null));
            // An empty path is rejected with ArgumentNullException as well, not only null.
            Assert.Throws<ArgumentNullException>(() => new FileOpener().OpenPath(""));
            // The engine's ERROR_FILE_NOT_FOUND HRESULT comes back as the library's exception.
            int notFound = unchecked((int)0x80070002);
            Assert.Equal(notFound, Assert.ThrowsAny<ComInteropException>(() => new FileOpener().OpenPath(missing)).ErrorCode);
            Assert.Equal(notFound, Assert.ThrowsAny<ComInteropException>(() => DiscOpener.Open(missing)).ErrorCode);
        }
        finally
        {
            File.Delete(file);
        }
    }

    /// <summary>
    /// Writes the string as UTF-16 code units from the given address, with no terminator; the zero
    /// bytes already in the array end each name.
    /// </summary>
    private static void WriteText(byte* block, string text)
    {
        for (int i = 0; i < text.Length; i++)
            ((char*)block)[i] = text[i];
    }

    [Fact]
    public void ReadPageInfoReadsTheNativePageAndProductNames()
    {
        // Only the offsets written below hold data; every other byte stays zero from the new
        // array, and the kind 2 at offset 0 reads back as PageKind.Value2.
        byte[] bytes = new byte[152];
        fixed (byte* page = bytes)
        {
            *(int*)page = 2;
            WriteText(page + 4, "Intro");
            WriteText(page + 32, "Main menu");
            WriteText(page + 60, "VIDEO_TS");
            WriteText(page + 120, "Chapter 1");
            *(int*)(page + 88) = 720;
            *(int*)(page + 92) = 480;
            *(int*)(page + 112) = 9;
            *(int*)(page + 116) = 1;
            page[149] = 1;

            using (var reader = new PageReader((ReaderContext*)Module1.Allocate(4)))
            {
                PageInfo info = reader.ReadPageInfo((PageData*)page);
                Assert.Equal(PageKind.Value2, info.Kind);
                Assert.Equal(new[] { "Intro", "Main menu", "VIDEO_TS", "Chapter 1" }, new[] { info.Name, info.Description, info.Location, info.Label });
                Assert.Equal(new[] { 720, 480, 9 }, new[] { info.Width, info.Height, info.Offset });
                Assert.True(info.IsEnabled && info.IsLocked && !info.IsVisible);
                // The returned info carries a disposable Section, which the caller has to release.
                info.Section.Dispose();
            }
        }
    }
}
