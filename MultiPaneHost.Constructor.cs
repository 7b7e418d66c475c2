using System;
using System.Windows.Forms;

public partial class MultiPaneHost
{
    public MultiPaneHost()
    {
        // One container each for the document and the two scroll bars, each with its own paint handler.
        FormsHost = new WinFormsHostContainer(new SourceProvider(DocumentSurface));
        FormsHost.PaintHandler = new PaintEventHandler(FormsHost_Paint);
        VScrollBarFormsHost = new WinFormsHostContainer(new SourceProvider(VerticalScrollBarSurface));
        VScrollBarFormsHost.PaintHandler = new PaintEventHandler(VScrollBarHost_Paint);
        HScrollBarFormsHost = new WinFormsHostContainer(new SourceProvider(HorizontalScrollBarSurface));
        HScrollBarFormsHost.PaintHandler = new PaintEventHandler(HScrollBarHost_Paint);
        WindowListener = new AuxiliaryMessageWindow(this);
        LocationChangedHandler = new EventHandler(OwnerWindow_LocationChanged);
    }
}
