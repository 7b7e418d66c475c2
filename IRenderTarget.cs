/*
 * Contract for a surface that can be resized, moved, redrawn and attached to native window and
 * context handles.
 */
using System;

public interface IRenderTarget
{
    void Resize(int width, int height);
    void Move(int x, int y);
    void Invalidate();
    void Attach(IntPtr window, IntPtr context);
}
