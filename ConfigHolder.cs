using System;

/// <summary>
/// A native config held through ConfigBase; Clone copies it through the engine.
/// </summary>
public class ConfigHolder : ConfigBase, ICloneable
{
    public unsafe ConfigHolder(nint handle, int first, int second, int third)
        : base(Module1.CreateConfig(handle, first, second, third))
    {
    }

    public unsafe ConfigHolder(NativeResource2 resource)
        : base(Module1.CreateConfig(resource.Pointer))
    {
    }

    /// <summary>
    /// A new holder over the engine's copy of this config.
    /// </summary>
    public virtual unsafe object Clone()
    {
        return new ConfigHolder(new NativeResource2(new IntPtr(Handle)));
    }

    /// <summary>
    /// A plain value triple, copied on assignment.
    /// </summary>
    public struct Dimensions
    {
        public int Width;
        public int Height;
        public int Depth;
    }
}
