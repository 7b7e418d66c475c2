// Stand-in for the native engine's opaque types: the C++ structs that the managed code only
// handles through pointers. Their layouts live in the native engine, which is not here; each is
// an empty blittable struct, sized where the managed code reads fixed offsets.
using System.Runtime.InteropServices;

public struct NativeCellHandle { }
public struct NativeRefData { }
[StructLayout(LayoutKind.Sequential, Size = 48)] public struct EventSinkHandle { }
public struct NativeSlotHandle { }
public struct NativeBufferData { }
public struct UnmanagedHandleData { }
public struct NativeMemoryHandle { }
public struct DeviceSessionHandle { }
[StructLayout(LayoutKind.Sequential, Size = 200)]
public struct PointerHandleData { }
public struct NativeResourceData { }
public struct NativeHolderHandle { }
public struct BitmapHandle { }
public struct BrushHandle { }
public struct BufferHandle { }
public struct BufferHeader { }
public struct CanvasContext { }
public struct ComBinding { }
public struct ComBindingCore { }
public struct ComPointer { }
public struct DriveHandle { }
public struct DriveNativeHandle { }
public struct FontHandle { }
public struct GCHandleSlot { }
public struct GCHandleSlot2 { }
public struct HandleSlot { }
public struct HandleValue { }
public struct HandleValue2 { }
public struct ImageNativeHandle { }
public struct NameBuffer { [StructLayout(LayoutKind.Sequential, Size = 12)] public struct Data { } }
public struct NativeAttributes { }
public struct NativeBlock2 { }
public struct NativeBlockHandle2 { }
public struct NativeBuffer3 { }
public struct NativeBufferHandle { }
public struct NativeContext2 { }
public struct NativeContext3 { }
public struct NativeCursor2 { }
[StructLayout(LayoutKind.Sequential, Size = 28)]
public struct NativeDescriptor { }
public struct NativeDeviceHandle { }
[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct NativeEventSink { }
[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct NativeValueSink { }
public struct NativeFileHandle { }
public struct NativeHandle { }
public struct NativeHandle3 { }
public struct NativeHandle4 { }
public struct NativeHandle5 { }
public struct NativeIoHandle { }
public struct NativeItem { }
public struct NativeLayout { }
public struct NativeModule { }
public struct NativeNode { }
public struct NativeObject2 { }
public struct NativeObject3 { }
public struct NativeRecord3 { }
public struct NativeRef2 { }
public struct NativeResourceHandle { }
public struct NativeSectorHandle { }
public struct NativeSeed { }
public struct NativeSession2 { }
public struct NativeStream2 { }
public struct NativeStreamHandle { }
public struct NativeToken { }
public struct NativeTrackHandle { }
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct NativeTriple { }
public struct NativeViewBase { }
public struct OpenTarget { }
[StructLayout(LayoutKind.Sequential, Size = 152)]
public struct PageData { }
public struct ProviderTable { }
public struct ReaderContext { }
public struct RefSlotA { }
public struct RefSlotB { }
public struct ResourceRef { }
public struct SectionData { }
public struct SocketHandle { }
public struct StreamHandle2 { }
public struct SurfaceHandle { }
public struct TargetSlot { }
public struct WrappedSlot { }
public struct NativeResource2Data { }
[StructLayout(LayoutKind.Sequential, Size = 48)] public struct NotifierData { }
public struct NativeError { }
public struct NativeConfig { }
public struct NativeItemData { }
public struct NativeBindingData { }
public struct NativeBufferBindingData { }
public struct NativeStreamBindingData { }
public struct NativeDeviceBindingData { }
public struct NativeWrapperData { }
public struct NativeWrapperTarget { }
public struct NativeExtension { }
public struct NativeHandleWrapperData { }
public struct NativeValueSource { }
public struct NativeSessionHandle { }
public struct NativeComponent { }
public struct NativeSource { }
public struct NativeContext { }
public struct NativeRecordHandle { }
public struct NativeTarget { }
public struct NativeObjectData { }
public struct NativeHandleData { }
[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct AnalyzeCallbackData { }
public struct AnalyzeCallbackNative { }
public struct FrameRendererHandle { }
public struct NativeCore2 { }
public struct NativeBuffer5 { }
public struct NativeObject4 { }
