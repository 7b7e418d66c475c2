/*
 * Tests managed wrappers over native objects, each built on an eight-byte block from
 * Module1.Allocate. The tests cover how item and value lists store and dispose what is added,
 * whether raised events and predicates reach their delegates, and how Dispose behaves when the
 * native release is refused.
 */
using System;
using Xunit;

public unsafe class ComponentTests
{
    private class VetoFirstRelease : ManagedComponent
    {
        internal int Calls;

        internal VetoFirstRelease(NativeComponent* native) : base(native) { }

        /// <summary>
        /// On the first call ++Calls &gt; 1 is false, so the release reports failure without
        /// reaching the base. From the second call on, the base decides.
        /// </summary>
        private protected override bool ReleaseNative(NativeComponent* native) => ++Calls > 1 && base.ReleaseNative(native);
    }

    [Fact]
    public void ListViewsAddResetAndRemove()
    {
        NativeDeviceBinding kept;
        using (var collection = new ItemCollection((NativeTarget*)Module1.Allocate(8)))
        {
            var item = new NativeDeviceBinding(new ItemBase());
            collection.Items.Add(item);
            collection.Items.Add(item);
            NativeDeviceBinding first = collection.Items[0];
            // Each Add stores its own wrapper, so the same item added twice gives two distinct
            // entries, and neither is the item itself.
            Assert.NotSame(item, first);
            Assert.NotSame(first, collection.Items[1]);
            collection.Items.Reset();
            Assert.Equal(0, collection.Items.Count);
            // Reset disposes the stored wrapper, whose NativeObject then throws, while the item
            // that was passed in stays usable.
            Assert.Throws<ObjectDisposedException>(() => { NativeItemData* native = first.NativeObject; });
            Assert.True(item.NativeObject != null);
            collection.Items.Add(item);
            kept = collection.Items[0];
        }
        // Disposing the collection disposes the bindings it still holds.
        Assert.Throws<ObjectDisposedException>(() => { NativeItemData* native = kept.NativeObject; });
        using (var source = new LongValueSource((NativeValueSource*)Module1.Allocate(8)))
        {
            source.PrimaryValues.Add(5);
            source.PrimaryValues.Add(7);
            source.PrimaryValues.RemoveAt(0);
            Assert.Equal(1, source.PrimaryValues.Count);
            // RemoveAt(0) drops 5 and shifts 7 down to index 0.
            Assert.Equal(7L, source.PrimaryValues[0]);
        }
    }

    [Fact]
    public void RaisedEventsAndCallbacksReachHandlers()
    {
        using (var component = new ManagedComponent((NativeComponent*)Module1.Allocate(8)))
        {
            long seen = 0;
            component.TimestampChanged += (s, e) => seen = e.Timestamp;
            component.RaiseTimestampChanged(new TimestampEventArgs(42));
            Assert.Equal(42, seen);
            component.Predicate = (s, slot) => slot.Index == 3;
            Assert.True(component.ValidateInput(new SlotInfo { Index = 3 }));
        }
    }

    [Fact]
    public void ComponentReleasesOnceAndRetriesAVetoedRelease()
    {
        var component = new VetoFirstRelease((NativeComponent*)Module1.Allocate(8));
        component.Dispose();
        // After the refused first release the native pointer can still be read, so the component
        // is not yet disposed.
        Assert.True(component.Native != null);
        component.Dispose();
        component.Dispose();
        // Calls is 2, not 3: once the second Dispose succeeds, the third does not call
        // ReleaseNative again.
        Assert.Equal(2, component.Calls);
        Assert.Throws<ObjectDisposedException>(() => { NativeComponent* native = component.Native; });
    }
}
