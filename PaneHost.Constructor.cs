using System;
using System.Windows.Forms;

public partial class PaneHost
{
    public PaneHost()
    {
        // The container shows the engine's surface and paints it through FormsHost_Paint.
        FormsHost = new WinFormsHostContainer(new SourceProvider(PaneSurface));
        FormsHost.PaintHandler = new PaintEventHandler(FormsHost_Paint);
        WindowListener = new MessageWindow(this);
        LocationChangedHandler = new EventHandler(OwnerWindow_LocationChanged);
    }
}
