/// <summary>
/// Release intermediate for an item's NativeItemData pointer: a new native item from the engine, freed there.
/// </summary>
public class ItemBase : NativeObjectBase
{
    public unsafe ItemBase()
        : base(Module1.CreateItem())
    {
    }

    private protected override unsafe bool TryReleaseObject(NativeItemData* value) => Module1.Delete(value);
}
