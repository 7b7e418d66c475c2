/// <summary>
/// Delegate signatures for events and callbacks: most take a sender and an event-args or info value
/// and return nothing, while Validator, Finder, Filter and RectPredicate return a bool, and
/// RecordTransform and Mapper return a record of the type they receive.
/// </summary>
public delegate void ValueChangedHandler(object sender, ValueChangedEventArgs e);

public delegate void OpenedHandler(object sender, TimestampedEventArgs e);

public delegate void ItemHandler(object sender, PayloadEventArgs e);

public delegate void AlertHandler(object sender, TimestampEventArgs e);

public delegate void HitHandler(object sender, DurationEventArgs e);

/// <summary>
/// Validator is the type stored by LayoutWatcher and exposed through
/// AnalyzeCallbackHandle.Validator.
/// </summary>
public delegate bool Validator(object sender, string name, double value, bool final);

public delegate FullRecord RecordTransform(object sender, FullRecord record);

public delegate void ArgHandler(object sender, ListChangedEventArgs e);

/// <summary>
/// Raised by LayoutWatcher.RaiseResized with a SizeInfo payload.
/// </summary>
public delegate void ResizedHandler(object sender, SizeInfo info);

public delegate void ItemChangedHandler(object sender, KindEventArgs e);

public delegate bool Finder(object sender, string name, MeasurementSet measurements);

public delegate LinkedRecord Mapper(object sender, LinkedRecord record);

public delegate bool Filter(object sender, DisposableHolder holder);

/// <summary>
/// Receives a SlotInfo struct by value, so changes made by the handler are not seen by the caller.
/// </summary>
public delegate bool RectPredicate(object sender, SlotInfo slot);

/// <summary>
/// Raised by LayoutWatcher.RaiseMoved with a MoveInfo payload.
/// </summary>
public delegate void MovedHandler(object sender, MoveInfo info);

public delegate void DataHandler(object sender, ContextEventArgs e);

public delegate void MetaHandler(object sender, ItemEventArgs2 e);

public delegate void RecordHandler(object sender, CodeEventArgs e);

public delegate void ShapeHandler(object sender, ErrorEventArgs e);

public delegate void ArgsHandler(object sender, MessageEventArgs e);
