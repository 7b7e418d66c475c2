/// <summary>
/// Reports a failure caught while hosting a pane (PaneHost.OnError, MultiPaneHost.OnError).
/// </summary>
public delegate void DeletedHandler(object sender, ExceptionEventArgs e);
