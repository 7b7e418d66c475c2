/*
 * Event delegate that receives a sender object and ItemEventArgs and returns nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public delegate void ItemEventHandler(object sender, ItemEventArgs e);
