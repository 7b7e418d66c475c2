// Stand-in for the native engine entry points behind the ownership classes: operator new/delete
// for the native objects they own, the drive open and GUID-store calls, the page text blocks and
// section copies PageReader reads, the product-code names, and the native struct copies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	// Memory handed out by Allocate and not yet freed by Deallocate.
	private static readonly HashSet<IntPtr> liveBlocks = new HashSet<IntPtr>();

	// operator new: zeroed memory from Marshal.AllocHGlobal.
	internal static void* Allocate(uint size)
	{
		byte* block = (byte*)Marshal.AllocHGlobal((int)size);
		for (uint i = 0; i < size; i++)
			block[i] = 0;
		lock (liveBlocks)
			liveBlocks.Add((IntPtr)block);
		return block;
	}

	// operator delete: freeing memory that is not live (a double release) throws, so it is visible.
	internal static void Deallocate(void* block)
	{
		if (block == null)
			return;
		lock (liveBlocks)
			if (!liveBlocks.Remove((IntPtr)block))
				throw new InvalidOperationException();
		Marshal.FreeHGlobal((IntPtr)block);
	}

	internal static bool IsLive(void* block)
	{
		lock (liveBlocks)
			return liveBlocks.Contains((IntPtr)block);
	}

	// PointerHandleData's constructor: the zeroed storage is its initial state.
	internal static PointerHandleData* InitializePointerHandleData(PointerHandleData* value) => value;

	// The engine's open call: succeeds for an existing file or folder, else fails with
	// HRESULT_FROM_WIN32(ERROR_FILE_NOT_FOUND).
	internal static int Open(DriveHandle* drive, char* path, bool flag)
	{
		string text = new string(path);
		return File.Exists(text) || Directory.Exists(text) ? 0 : unchecked((int)0x80070002);
	}

	internal static int Open(DriveHandle* drive, OpenTarget* target, bool flag) => 0;

	internal static int StoreGuid(DriveHandle* drive, Guid key, void* data, int size, int flags) => 0;

	internal static int StoreGuidRaw(DriveHandle* drive, Guid key, void* data, int size, int flags) => 0;

	// A text block holds its UTF-16 characters inline, null-terminated (28 bytes: up to 13 characters).
	internal static char* GetBlockText(NativeBlock* block) => (char*)block;

	internal static void CopyBlock(NativeBlock* target, NativeBlock* source) => *target = *source;

	internal static void ReleaseBlock(NativeBlock* block) => *(char*)block = '\0';

	// Copies the page's section data into a new native section object.
	internal static HandleValue* CopySection(SectionData* section)
	{
		int* copy = (int*)Allocate(4u);
		*copy = *(int*)section;
		return (HandleValue*)copy;
	}

	// Hidden text: the product code's own name.
	internal static char* GetProductCodeText(ProductCodeKey code) => Text(((ProductCode)(int)code).ToString());

	internal static void AssignRef(NativeRef* target, NativeRef* source) => *target = *source;

	internal static void CopyRecord(NativeRecord* target, NativeRecord* source) => *target = *source;

	// The record's in-place release (behind NativeRecord.Release): clears it, frees nothing.
	internal static void ReleaseRecord(NativeRecord* record) => *record = default;

	internal static void CopyPair(NativePair* target, NativePair* source) => *target = *source;
}
