/*
 * One line of NPC dialog, with its choices and requirements. ShowStatement regenerates the text
 * and places the choices into the progress manager's dialog slots. Complete, once the requirements
 * pass, fires the callback, advances the owning chain and then runs the picked choice.
 */
using System.Collections.Generic;
using TMPro;

public class NPCStatement
{
    public delegate void CompleteStatement();

    public delegate string GetStatementText();

    public string text;

    public List<DialogRequirement> requirements = new List<DialogRequirement>();

    private NPCDialogChain dialog;

    public bool isComplete = false;

    public GetStatementText getStatementText;

    public CompleteStatement doOnComplete;

    public List<DialogChoice> dialogChoices = new List<DialogChoice>();

    public NPCStatement(NPCDialogChain _dialog, GetStatementText _statementDelegate, List<DialogChoice> choices = null)
    {
        this.dialog = _dialog;
        this.getStatementText = _statementDelegate;
        // The text delegate is invoked immediately, so it must be non-null here; the given choice
        // list is kept by reference, and a null list becomes an empty one.
        this.text = getStatementText();
        if (choices == null) choices = new List<DialogChoice>();
        this.dialogChoices.Clear();
        this.dialogChoices = choices;
    }


    public void ShowStatement()
    {
        text = getStatementText();
        //Load choices
        int choicesToShow = 0;
        List<TextMeshProUGUI> choiceTexts = ApplicationManager.instance.gameManager.progressManager.DialogTexts;

        for (int i = 0; i < choiceTexts.Count; i++)
        {
            choiceTexts[i].transform.parent.gameObject.SetActive(false);
        }

        // The last slot is kept for the Ok button, so four slots show at most three choices; a
        // hidden choice keeps its slot index, so slot i always matches choice i.
        for (int i = 0; i < choiceTexts.Count-1; i++)
        {
            if (dialogChoices.Count > i)
            {
                choiceTexts[i].text = dialogChoices[i].dialogText;
                choiceTexts[i].transform.parent.gameObject.SetActive(false);

                if (dialogChoices[i].CanView())
                {
                    choiceTexts[i].transform.parent.gameObject.SetActive(true);
                    choicesToShow++;
                }
            }
            else break;
        }

        // With no visible choice, only the Ok slot appears.
        if (choicesToShow == 0) choiceTexts[choiceTexts.Count - 1].transform.parent.gameObject.SetActive(true);//Ok dialog
    }

    public bool CanComplete()
    {
        bool canComplete = true;

        foreach (DialogRequirement req in requirements)
        {
            // A requirement with a null delegate counts as met.
            if (!req.CheckRequirement())
            {
                canComplete = false;
                break;
            }
        }
        return canComplete;
    }

    public void Complete(int choiceIndex)
    {
        if (!isComplete && CanComplete())
        {
            isComplete = true;
            if (doOnComplete != null) doOnComplete();
            // The chain advances before the choice runs, so the next statement is already
            // displayed when the choice executes.
            if (dialog != null) dialog.StatementCompleted();
            if (dialogChoices.Count > choiceIndex)
            {
                dialogChoices[choiceIndex].Run();
            }
        }
        else
        {
            // Otherwise the choice runs only when it is marked alwaysRunChoice.
            if(dialogChoices.Count > choiceIndex && dialogChoices[choiceIndex].alwaysRunChoice)
            {
                dialogChoices[choiceIndex].Run();
            }
        }
    }
}
