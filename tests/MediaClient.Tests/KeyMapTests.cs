using System.Windows.Forms;
using System.Windows.Input;
using Xunit;

public class KeyMapTests
{
    [Fact]
    public void ConvertsKeysBothWays()
    {
        Assert.Equal(Key.A, KeyMap.ToWpfKey(Keys.Control | Keys.A));
        Assert.Equal(Keys.A, KeyMap.ToFormsKey(Key.A));
    }
}
