/// <summary>
/// Delegate type for callbacks that take an EngineState and return nothing.
/// </summary>
public delegate void StateChangedHandler(EngineState state);
