/*
 * Pairs a Windows Forms key with a WPF input key value.
 */
using System.Windows.Forms;

internal struct KeyBinding
{
	public Keys FormKey;

	public System.Windows.Input.Key InputKey;
}
