/*
 * Event deriving from IEvent that carries one boolean, isshow, copied from the constructor
 * argument.
 */
using dorveno;

public class E_HideShowDlg_Beginwave : IEvent
{
    public bool isshow;

    public E_HideShowDlg_Beginwave(bool show)
    {
        isshow = show;
    }
}
