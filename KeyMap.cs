/// <summary>
/// Converts keys between Windows Forms Keys values, WPF Key values and integer virtual-key codes,
/// and builds a Forms KeyEventArgs from a WPF key event. The static constructor fills two
/// dictionaries, one per direction, from a single table before any member runs. Conversions between
/// WPF keys and Forms keys go through those dictionaries and fall back to None when a key is not in
/// the table. Conversions between int and Forms keys are plain casts and never touch the
/// dictionaries. Modifier flags are masked off on the way to WPF and are rebuilt from the keyboard
/// device's state in the event conversion.
/// </summary>
public static class KeyMap
{
	/// <summary>
	/// Maps a bare Forms key code to its WPF key. No table row carries Shift, Control or Alt bits,
	/// so every key in this map is a plain code. That is why both ToWpfKey overloads mask their
	/// input with Keys.KeyCode before the lookup.
	/// </summary>
	private static System.Collections.Generic.Dictionary<System.Windows.Forms.Keys, System.Windows.Input.Key> formsToWpf;
	/// <summary>
	/// Maps a WPF key back to a single Forms key. Several Forms names point to the same WPF key, so
	/// this map has fewer entries than the table has rows. Each value is the first Forms key listed
	/// for its WPF key.
	/// </summary>
	private static System.Collections.Generic.Dictionary<System.Windows.Input.Key, System.Windows.Forms.Keys> wpfToForms;

	/// <summary>
	/// Runs once, before the first access to any KeyMap member, and is the only code that writes to
	/// either dictionary. Once it returns, every method only reads them. If it threw, every later
	/// use of KeyMap would fail with a TypeInitializationException.
	/// </summary>
	static KeyMap()
	{
		// Both dictionaries use default enum equality, which compares numeric values. Two Forms
		// names with the same value therefore count as the same key here.
		formsToWpf = new System.Collections.Generic.Dictionary<System.Windows.Forms.Keys, System.Windows.Input.Key>();
		// Both maps start empty and are filled only by the loop below, in table order.
		wpfToForms = new System.Collections.Generic.Dictionary<System.Windows.Input.Key, System.Windows.Forms.Keys>();
		// This table is the only source for both maps. A key left out of it converts to None in
		// both directions.
		KeyBinding[] bindings = new KeyBinding[]
		{
			new KeyBinding { FormKey = System.Windows.Forms.Keys.None, InputKey = System.Windows.Input.Key.None },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Cancel, InputKey = System.Windows.Input.Key.Cancel },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Back, InputKey = System.Windows.Input.Key.Back },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Tab, InputKey = System.Windows.Input.Key.Tab },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.LineFeed, InputKey = System.Windows.Input.Key.LineFeed },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Clear, InputKey = System.Windows.Input.Key.Clear },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Return, InputKey = System.Windows.Input.Key.Return },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Enter, InputKey = System.Windows.Input.Key.Return },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Pause, InputKey = System.Windows.Input.Key.Pause },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Capital, InputKey = System.Windows.Input.Key.Capital },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.CapsLock, InputKey = System.Windows.Input.Key.Capital },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.KanaMode, InputKey = System.Windows.Input.Key.KanaMode },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.HangulMode, InputKey = System.Windows.Input.Key.KanaMode },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.HangulMode, InputKey = System.Windows.Input.Key.KanaMode },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.JunjaMode, InputKey = System.Windows.Input.Key.JunjaMode },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.FinalMode, InputKey = System.Windows.Input.Key.FinalMode },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.HanjaMode, InputKey = System.Windows.Input.Key.HanjaMode },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.KanjiMode, InputKey = System.Windows.Input.Key.HanjaMode },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Escape, InputKey = System.Windows.Input.Key.Escape },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.IMEConvert, InputKey = System.Windows.Input.Key.ImeConvert },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.IMENonconvert, InputKey = System.Windows.Input.Key.ImeNonConvert },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.IMEAccept, InputKey = System.Windows.Input.Key.ImeAccept },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.IMEModeChange, InputKey = System.Windows.Input.Key.ImeModeChange },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Space, InputKey = System.Windows.Input.Key.Space },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.PageUp, InputKey = System.Windows.Input.Key.Prior },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Prior, InputKey = System.Windows.Input.Key.Prior },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.PageDown, InputKey = System.Windows.Input.Key.Next },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Next, InputKey = System.Windows.Input.Key.Next },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.End, InputKey = System.Windows.Input.Key.End },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Home, InputKey = System.Windows.Input.Key.Home },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Left, InputKey = System.Windows.Input.Key.Left },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Up, InputKey = System.Windows.Input.Key.Up },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Right, InputKey = System.Windows.Input.Key.Right },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Down, InputKey = System.Windows.Input.Key.Down },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Select, InputKey = System.Windows.Input.Key.Select },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Print, InputKey = System.Windows.Input.Key.Print },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Execute, InputKey = System.Windows.Input.Key.Execute },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Snapshot, InputKey = System.Windows.Input.Key.Snapshot },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.PrintScreen, InputKey = System.Windows.Input.Key.Snapshot },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Insert, InputKey = System.Windows.Input.Key.Insert },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Delete, InputKey = System.Windows.Input.Key.Delete },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Help, InputKey = System.Windows.Input.Key.Help },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D0, InputKey = System.Windows.Input.Key.D0 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D1, InputKey = System.Windows.Input.Key.D1 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D2, InputKey = System.Windows.Input.Key.D2 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D3, InputKey = System.Windows.Input.Key.D3 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D4, InputKey = System.Windows.Input.Key.D4 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D5, InputKey = System.Windows.Input.Key.D5 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D6, InputKey = System.Windows.Input.Key.D6 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D7, InputKey = System.Windows.Input.Key.D7 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D8, InputKey = System.Windows.Input.Key.D8 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D9, InputKey = System.Windows.Input.Key.D9 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.A, InputKey = System.Windows.Input.Key.A },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.B, InputKey = System.Windows.Input.Key.B },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.C, InputKey = System.Windows.Input.Key.C },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.D, InputKey = System.Windows.Input.Key.D },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.E, InputKey = System.Windows.Input.Key.E },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F, InputKey = System.Windows.Input.Key.F },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.G, InputKey = System.Windows.Input.Key.G },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.H, InputKey = System.Windows.Input.Key.H },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.I, InputKey = System.Windows.Input.Key.I },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.J, InputKey = System.Windows.Input.Key.J },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.K, InputKey = System.Windows.Input.Key.K },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.L, InputKey = System.Windows.Input.Key.L },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.M, InputKey = System.Windows.Input.Key.M },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.N, InputKey = System.Windows.Input.Key.N },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.O, InputKey = System.Windows.Input.Key.O },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.P, InputKey = System.Windows.Input.Key.P },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Q, InputKey = System.Windows.Input.Key.Q },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.R, InputKey = System.Windows.Input.Key.R },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.S, InputKey = System.Windows.Input.Key.S },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.T, InputKey = System.Windows.Input.Key.T },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.U, InputKey = System.Windows.Input.Key.U },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.V, InputKey = System.Windows.Input.Key.V },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.W, InputKey = System.Windows.Input.Key.W },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.X, InputKey = System.Windows.Input.Key.X },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Y, InputKey = System.Windows.Input.Key.Y },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Z, InputKey = System.Windows.Input.Key.Z },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.LWin, InputKey = System.Windows.Input.Key.LWin },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.RWin, InputKey = System.Windows.Input.Key.RWin },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Apps, InputKey = System.Windows.Input.Key.Apps },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Sleep, InputKey = System.Windows.Input.Key.Sleep },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad0, InputKey = System.Windows.Input.Key.NumPad0 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad1, InputKey = System.Windows.Input.Key.NumPad1 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad2, InputKey = System.Windows.Input.Key.NumPad2 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad3, InputKey = System.Windows.Input.Key.NumPad3 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad4, InputKey = System.Windows.Input.Key.NumPad4 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad5, InputKey = System.Windows.Input.Key.NumPad5 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad6, InputKey = System.Windows.Input.Key.NumPad6 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad7, InputKey = System.Windows.Input.Key.NumPad7 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad8, InputKey = System.Windows.Input.Key.NumPad8 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumPad9, InputKey = System.Windows.Input.Key.NumPad9 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Multiply, InputKey = System.Windows.Input.Key.Multiply },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Add, InputKey = System.Windows.Input.Key.Add },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Separator, InputKey = System.Windows.Input.Key.Separator },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Subtract, InputKey = System.Windows.Input.Key.Subtract },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Decimal, InputKey = System.Windows.Input.Key.Decimal },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Divide, InputKey = System.Windows.Input.Key.Divide },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F1, InputKey = System.Windows.Input.Key.F1 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F2, InputKey = System.Windows.Input.Key.F2 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F3, InputKey = System.Windows.Input.Key.F3 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F4, InputKey = System.Windows.Input.Key.F4 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F5, InputKey = System.Windows.Input.Key.F5 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F6, InputKey = System.Windows.Input.Key.F6 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F7, InputKey = System.Windows.Input.Key.F7 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F8, InputKey = System.Windows.Input.Key.F8 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F9, InputKey = System.Windows.Input.Key.F9 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F10, InputKey = System.Windows.Input.Key.F10 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F11, InputKey = System.Windows.Input.Key.F11 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F12, InputKey = System.Windows.Input.Key.F12 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F13, InputKey = System.Windows.Input.Key.F13 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F14, InputKey = System.Windows.Input.Key.F14 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F15, InputKey = System.Windows.Input.Key.F15 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F16, InputKey = System.Windows.Input.Key.F16 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F17, InputKey = System.Windows.Input.Key.F17 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F18, InputKey = System.Windows.Input.Key.F18 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F19, InputKey = System.Windows.Input.Key.F19 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F20, InputKey = System.Windows.Input.Key.F20 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F21, InputKey = System.Windows.Input.Key.F21 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F22, InputKey = System.Windows.Input.Key.F22 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F23, InputKey = System.Windows.Input.Key.F23 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.F24, InputKey = System.Windows.Input.Key.F24 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NumLock, InputKey = System.Windows.Input.Key.NumLock },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Scroll, InputKey = System.Windows.Input.Key.Scroll },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.LShiftKey, InputKey = System.Windows.Input.Key.LeftShift },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.RShiftKey, InputKey = System.Windows.Input.Key.RightShift },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.LControlKey, InputKey = System.Windows.Input.Key.LeftCtrl },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.RControlKey, InputKey = System.Windows.Input.Key.RightCtrl },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.LMenu, InputKey = System.Windows.Input.Key.LeftAlt },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.RMenu, InputKey = System.Windows.Input.Key.RightAlt },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.BrowserBack, InputKey = System.Windows.Input.Key.BrowserBack },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.BrowserForward, InputKey = System.Windows.Input.Key.BrowserForward },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.BrowserRefresh, InputKey = System.Windows.Input.Key.BrowserRefresh },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.BrowserStop, InputKey = System.Windows.Input.Key.BrowserStop },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.BrowserSearch, InputKey = System.Windows.Input.Key.BrowserSearch },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.BrowserFavorites, InputKey = System.Windows.Input.Key.BrowserFavorites },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.BrowserHome, InputKey = System.Windows.Input.Key.BrowserHome },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.VolumeMute, InputKey = System.Windows.Input.Key.VolumeMute },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.VolumeDown, InputKey = System.Windows.Input.Key.VolumeDown },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.VolumeUp, InputKey = System.Windows.Input.Key.VolumeUp },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.MediaNextTrack, InputKey = System.Windows.Input.Key.MediaNextTrack },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.MediaPreviousTrack, InputKey = System.Windows.Input.Key.MediaPreviousTrack },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.MediaStop, InputKey = System.Windows.Input.Key.MediaStop },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.MediaPlayPause, InputKey = System.Windows.Input.Key.MediaPlayPause },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.LaunchMail, InputKey = System.Windows.Input.Key.LaunchMail },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.SelectMedia, InputKey = System.Windows.Input.Key.SelectMedia },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.LaunchApplication1, InputKey = System.Windows.Input.Key.LaunchApplication1 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.LaunchApplication2, InputKey = System.Windows.Input.Key.LaunchApplication2 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemSemicolon, InputKey = System.Windows.Input.Key.Oem1 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oem1, InputKey = System.Windows.Input.Key.Oem1 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oemplus, InputKey = System.Windows.Input.Key.OemPlus },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oemcomma, InputKey = System.Windows.Input.Key.OemComma },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemMinus, InputKey = System.Windows.Input.Key.OemMinus },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemPeriod, InputKey = System.Windows.Input.Key.OemPeriod },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemQuestion, InputKey = System.Windows.Input.Key.Oem2 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oem2, InputKey = System.Windows.Input.Key.Oem2 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oemtilde, InputKey = System.Windows.Input.Key.Oem3 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oem3, InputKey = System.Windows.Input.Key.Oem3 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemOpenBrackets, InputKey = System.Windows.Input.Key.Oem4 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oem4, InputKey = System.Windows.Input.Key.Oem4 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemPipe, InputKey = System.Windows.Input.Key.Oem5 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oem5, InputKey = System.Windows.Input.Key.Oem5 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemCloseBrackets, InputKey = System.Windows.Input.Key.Oem6 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oem6, InputKey = System.Windows.Input.Key.Oem6 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemQuotes, InputKey = System.Windows.Input.Key.Oem7 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oem7, InputKey = System.Windows.Input.Key.Oem7 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oem8, InputKey = System.Windows.Input.Key.Oem8 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemBackslash, InputKey = System.Windows.Input.Key.Oem102 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Oem102, InputKey = System.Windows.Input.Key.Oem102 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.EraseEof, InputKey = System.Windows.Input.Key.EraseEof },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Play, InputKey = System.Windows.Input.Key.Play },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Zoom, InputKey = System.Windows.Input.Key.Zoom },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.NoName, InputKey = System.Windows.Input.Key.NoName },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.Pa1, InputKey = System.Windows.Input.Key.Pa1 },
			new KeyBinding { FormKey = System.Windows.Forms.Keys.OemClear, InputKey = System.Windows.Input.Key.OemClear }
		};
		// Each binding is added only if its key is not already in the map, so the first row listed
		// for a key wins in each direction. Several Forms names share one value (Return and Enter,
		// Capital and CapsLock, PageUp and Prior, Oem1 and OemSemicolon, and others), and
		// HangulMode is listed twice. Without these checks, Dictionary.Add would throw inside the
		// static constructor and make KeyMap unusable.
		for (int index = 0; index < bindings.Length; index++)
		{
			// Rows are processed strictly in array order, which is what lets the first row for a
			// key win in each map.
			KeyBinding binding = bindings[index];
			// The row's Forms key is used as written, without masking, since the rows hold plain
			// key codes. The same value is what gets stored in the reverse map below.
			System.Windows.Forms.Keys formKey = binding.FormKey;
			// If a Forms alias names a value that is already mapped, it is skipped here. Because
			// the alias has the same numeric value, the lookup result does not change.
			if (!formsToWpf.ContainsKey(formKey))
			{
				// For example, the Return row adds 13 -> Key.Return. The Enter row has the same
				// value, 13, so it finds that entry and adds nothing.
				formsToWpf.Add(formKey, binding.InputKey);
			}
			// The WPF side is checked independently of the Forms side. A row that adds nothing in
			// one direction can still add an entry in the other.
			System.Windows.Input.Key inputKey = binding.InputKey;
			// Several Forms keys map to one WPF key, so the reverse direction keeps the first
			// Forms key listed. For example, Key.Return goes back to Keys.Return and Key.Prior
			// goes back to Keys.PageUp. Reordering the rows can change which Forms name is
			// returned, but the numeric value stays the same.
			if (!wpfToForms.ContainsKey(inputKey))
			{
				// The stored value is the Forms key exactly as the row writes it. So Key.Capital
				// goes back to Keys.Capital, not Keys.CapsLock, because the Capital row comes
				// first.
				wpfToForms.Add(inputKey, formKey);
			}
		}
	}

	/// <summary>
	/// The body is empty on purpose. Calling any static member forces the static constructor to
	/// run, so calling this method builds both maps at a moment the caller chooses instead of on
	/// the first conversion.
	/// </summary>
	public static void Warmup()
	{
	}

	/// <summary>
	/// The int result is the numeric value of the Forms key. An unmapped key returns 0, which is
	/// the same value as Keys.None.
	/// </summary>
	public static int ToVirtualKey(System.Windows.Input.Key key)
	{
		// Looks up the WPF key in the reverse map and casts the Forms key found there to int. For
		// example, Key.A gives Keys.A, which is 65, and Key.Prior gives Keys.PageUp, which is 33.
		if (wpfToForms.ContainsKey(key))
		{
			// The result is the Forms key chosen when the map was built, cast to int. No modifier
			// flags are ever added on this path.
			return (int)wpfToForms[key];
		}
		// This 0 equals (int)Keys.None, the same fallback that ToFormsKey(Key) returns. Key.None
		// has its own row mapping to Keys.None, so a result of 0 cannot tell an unmapped key apart
		// from Key.None.
		return 0;
	}

	/// <summary>
	/// A Forms key value is already a virtual-key code, so it is cast directly. Modifier bits, if
	/// present, are kept in the result.
	/// </summary>
	public static int ToVirtualKey(System.Windows.Forms.Keys key)
	{
		// For example, Keys.A gives 65. Keys.Control | Keys.A gives 0x20041, because the Control
		// flag is 0x20000, so the result is not a plain virtual-key code.
		return (int)key;
	}

	/// <summary>
	/// Returns Keys.None for any WPF key that is not in the table.
	/// </summary>
	public static System.Windows.Forms.Keys ToFormsKey(System.Windows.Input.Key key)
	{
		// Uses the same reverse map and the same zero fallback as ToVirtualKey(Key). For every WPF
		// key, ToVirtualKey(key) therefore equals (int)ToFormsKey(key).
		if (wpfToForms.ContainsKey(key))
		{
			// Returns the Forms key as stored, which never has modifier flags because no table row
			// carries them.
			return wpfToForms[key];
		}
		// Key.None also maps to Keys.None through its own row, so the caller sees the same result
		// for Key.None as for an unmapped key.
		return System.Windows.Forms.Keys.None;
	}

	/// <summary>
	/// The value is cast without any check. Values that match no named key, or that include
	/// modifier bits, pass through unchanged.
	/// </summary>
	public static System.Windows.Forms.Keys ToFormsKey(int virtualKey)
	{
		// For example, 65 gives Keys.A and 0x20041 gives Keys.Control | Keys.A. This overload and
		// ToVirtualKey(Keys) undo each other for every int value.
		return (System.Windows.Forms.Keys)virtualKey;
	}

	/// <summary>
	/// Converts a Forms key, which may carry modifier flags, to a WPF key through formsToWpf.
	/// Because that map was filled first-row-wins on shared values, any Forms alias gives the same
	/// WPF key as its twin. For example, Keys.Enter and Keys.Return both give Key.Return.
	/// </summary>
	public static System.Windows.Input.Key ToWpfKey(System.Windows.Forms.Keys key)
	{
		// A Forms key value can carry the Shift, Control and Alt flags in its high bits. These are
		// masked off before the lookup, so Keys.Control | Keys.A still maps to Key.A. The modifier
		// information is dropped, not carried into the WPF key.
		System.Windows.Forms.Keys keyCode = key & System.Windows.Forms.Keys.KeyCode;
		// Keys.KeyCode keeps the low 16 bits. A value holding only a flag, such as Keys.Shift
		// (0x10000), masks to 0, which is Keys.None, and so returns Key.None.
		if (formsToWpf.ContainsKey(keyCode))
		{
			// Returns the WPF key from the first table row that has this Forms value.
			return formsToWpf[keyCode];
		}
		// Forms keys with no row return Key.None. Examples are Keys.LButton and the generic
		// Keys.ShiftKey; only LShiftKey and RShiftKey are listed.
		return System.Windows.Input.Key.None;
	}

	/// <summary>
	/// Same lookup as ToWpfKey(Keys), except that the int is first cast to Keys. The cast accepts
	/// any int, including negative ones, and the mask then keeps only the low 16 bits.
	/// </summary>
	public static System.Windows.Input.Key ToWpfKey(int virtualKey)
	{
		// The Keys.KeyCode mask removes the same high modifier bits as in the overload
		// above. An out-of-range value that is not in the table returns Key.None.
		System.Windows.Forms.Keys keyCode = (System.Windows.Forms.Keys)virtualKey & System.Windows.Forms.Keys.KeyCode;
		// For example, 0x20041 (Control plus A) masks to 0x41, which is 65 and Keys.A, so the
		// result is Key.A. The value -1 masks to 0xFFFF, which has no row, so it returns Key.None.
		if (formsToWpf.ContainsKey(keyCode))
		{
			return formsToWpf[keyCode];
		}
		// The fallback matches the Keys overload, so the two overloads agree for every input:
		// ToWpfKey(n) equals ToWpfKey((Keys)n).
		return System.Windows.Input.Key.None;
	}

	/// <summary>
	/// Builds a Forms KeyEventArgs from a WPF key event. The key code comes from the reverse map
	/// and the modifier flags from the keyboard device. The WPF event is only read here; it is not
	/// changed and not marked handled.
	/// </summary>
	public static System.Windows.Forms.KeyEventArgs ToFormsEventArgs(System.Windows.Input.KeyEventArgs e)
	{
		// With Alt held (or for F10) WPF reports Key.System and the real key in SystemKey.
		System.Windows.Input.Key key = e.Key == System.Windows.Input.Key.System ? e.SystemKey : e.Key;
		// Holds the bare key code first, then gains modifier flags from the checks below.
		System.Windows.Forms.Keys keys;
		// For example, Alt+F4 arrives as Key.System with SystemKey set to F4. The lookup therefore
		// uses Key.F4 and yields Keys.F4.
		if (wpfToForms.ContainsKey(key))
		{
			// Modifier keys have rows of their own. Pressing Ctrl alone reports Key.LeftCtrl,
			// which maps to Keys.LControlKey, and the Control flag is then added below.
			keys = wpfToForms[key];
		}
		else
		{
			keys = System.Windows.Forms.Keys.None;
		}
		// Modifiers are read from the keyboard device's current state, not from the event's key. A
		// WPF key with no mapping therefore still produces modifier flags, for example Keys.None |
		// Keys.Control.
		System.Windows.Input.ModifierKeys modifiers = e.KeyboardDevice.Modifiers;
		// Each WPF modifier becomes the matching Forms flag and is ORed into the key code. For
		// example, Ctrl+Shift+S gives Keys.S | Keys.Control | Keys.Shift.
		if ((modifiers & System.Windows.Input.ModifierKeys.Alt) == System.Windows.Input.ModifierKeys.Alt)
		{
			// Alt adds 0x40000, so the Alt+F4 case above ends as Keys.F4 | Keys.Alt, which is
			// 0x40073.
			keys |= System.Windows.Forms.Keys.Alt;
		}
		// ModifierKeys is a flags enum. Each check tests one bit independently, so any combination
		// of the three flags can be set, and the order of the checks does not change the result.
		if ((modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control)
		{
			// Control adds 0x20000. For Ctrl+S this gives 0x20053.
			keys |= System.Windows.Forms.Keys.Control;
		}
		// ModifierKeys.Windows is not checked anywhere here, so the Windows key never appears as a
		// flag in the result. LWin and RWin still map as key codes.
		if ((modifiers & System.Windows.Input.ModifierKeys.Shift) == System.Windows.Input.ModifierKeys.Shift)
		{
			// Shift adds 0x10000, so Ctrl+Shift+S ends as 0x30053.
			keys |= System.Windows.Forms.Keys.Shift;
		}
		// The Forms KeyEventArgs splits this single value back apart. KeyCode holds the low 16
		// bits and Modifiers holds the flags, and its Control, Shift and Alt properties read those
		// flags.
		return new System.Windows.Forms.KeyEventArgs(keys);
	}
}
