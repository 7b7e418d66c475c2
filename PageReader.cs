/// <summary>
/// Turns a native page record into a managed PageInfo by reading fixed byte offsets from a native
/// pointer that the caller supplies.
/// </summary>
public class PageReader : PointerGuidStore
{
    internal unsafe PageReader(ReaderContext* context)
        : base((NativeCore2*)context)
    {
    }

    internal unsafe PageInfo ReadPageInfo(PageData* page)
    {
        PageInfo info = new PageInfo();
        // Kind is the int at offset 0; text fields come from native blocks at offsets 4, 32, 60
        // and 120, with the first three 28 bytes apart.
        info.Kind = (PageKind)(*(int*)page);
        info.Name = new string(Module1.GetBlockText((NativeBlock*)((nint)page + 4)));
        info.Description = new string(Module1.GetBlockText((NativeBlock*)((nint)page + 32)));
        info.Location = new string(Module1.GetBlockText((NativeBlock*)((nint)page + 60)));
        info.Width = *(int*)((nint)page + 88);
        info.Height = *(int*)((nint)page + 92);
        info.Left = *(int*)((nint)page + 100);
        info.Top = *(int*)((nint)page + 104);
        info.Spacing = *(int*)((nint)page + 108);
        info.Offset = *(int*)((nint)page + 112);
        // IsEnabled reads a four-byte int, while the flags at 148, 149 and 150 are single bytes;
        // any nonzero value counts as true.
        info.IsEnabled = *(int*)((nint)page + 116) != 0;
        info.Label = new string(Module1.GetBlockText((NativeBlock*)((nint)page + 120)));
        info.IsVisible = *(byte*)((nint)page + 148) != 0;
        info.IsLocked = *(byte*)((nint)page + 149) != 0;
        info.IsDefault = *(byte*)((nint)page + 150) != 0;
        // The section is copied from offset 96, between Height at 92 and Left at 100, and gets a
        // null parent and index 0.
        info.Section = new ReportSection(null, 0, Module1.CopySection((SectionData*)((nint)page + 96)));
        return info;
    }
}
