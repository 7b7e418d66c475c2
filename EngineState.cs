/// <summary>
/// State passed to StateChangedHandler; its values come from the engine.
/// </summary>
public enum EngineState
{
}
