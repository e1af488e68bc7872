/// <summary>
/// A selectable dialog option made of a label, an optional action that Run invokes and an optional
/// predicate that CanView checks. With no predicate the option is always visible, and with no
/// action Run does nothing.
/// </summary>
public class DialogChoice
{
    public delegate void DialogChoiceDelegate();
    public delegate bool DialogViewDelegate();

    public string dialogText;

    /// <summary>
    /// Lets NPCStatement.Complete run this choice even when the statement is already complete or
    /// its requirements fail.
    /// </summary>
    public bool alwaysRunChoice;

    public DialogViewDelegate checkCanView;
    public DialogChoiceDelegate doChoice;

    public DialogChoice(string _text, DialogChoiceDelegate _doChoice = null, DialogViewDelegate _checkCanView = null)
    {
        this.dialogText = _text;
        if (_doChoice != null)
        {
            doChoice = new DialogChoiceDelegate(_doChoice);
        }

        if (_checkCanView != null)
        {
            checkCanView = new DialogViewDelegate(_checkCanView);
        }
    }

    public void Run()
    {
        if (doChoice != null) doChoice();
    }

    public bool CanView()
    {
        return (checkCanView == null || checkCanView());
    }
}
