/*
 * Two read-only event argument types: one carries a UI element and an integer key code, the other
 * a pair of long values exposed as WParam and LParam.
 */
using System;
using System.Windows;

public class ElementEventArgs : System.EventArgs
{
    private UIElement mSender;
    private int mKeyCode;

    public ElementEventArgs(UIElement sender, int keyCode)
    {
        mSender = sender;
        mKeyCode = keyCode;
    }

    public UIElement Sender
    {
        get { return mSender; }
    }

    public int KeyCode
    {
        get { return mKeyCode; }
    }
}

public class LongPairEventArgs : System.EventArgs
{
    private long mWPARAM;
    private long mLPARAM;

    /// <summary>
    /// Both values are fixed here and have only getters afterward.
    /// </summary>
    public LongPairEventArgs(long wPARAM, long lPARAM)
    {
        this.mWPARAM = wPARAM;
        this.mLPARAM = lPARAM;
    }

    public long WParam
    {
        get { return mWPARAM; }
    }
    public long LParam
    {
        get { return mLPARAM; }
    }
}
