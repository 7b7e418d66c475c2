using System;

/// <summary>
/// ICloneable is declared; Clone is expected from ConfigBase or elsewhere.
/// </summary>
public class ConfigHolder : ConfigBase, ICloneable
{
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
