/*
 * Event delegate that receives a sender object and MessageEventArgs and returns nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public delegate void MessageEventHandler(object sender, MessageEventArgs e);
