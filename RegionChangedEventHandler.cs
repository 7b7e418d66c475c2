using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Event delegate that receives a sender object and RegionChangedEventArgs and returns nothing.
/// </summary>
public delegate void RegionChangedEventHandler(object sender, RegionChangedEventArgs e);
