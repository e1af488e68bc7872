/*
 * Base task definition. Progress comes from a delegate that subclasses set in init, and narrative
 * text is built from localization keys, with placeholder tokens filled from progress and target
 * values. init must run before currentAmount or any text containing [C] is read, because init is
 * what sets the delegate.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class TaskData : ScriptableObject
{

    public TaskType type;

    public int currentAmount
    {
        get
        {
            // Reads progress live on each access; after the base init it returns 0 until a
            // subclass assigns its own delegate.
            return currentAmountDelegate();
        }
    }

    public int targetAmount;

    public delegate int CurrentAmountDelegate();
    public CurrentAmountDelegate currentAmountDelegate;

    public string targetName;
    public string targetNamePlural;

    public Sprite icon;

    //Narrative data

    public string Hint
    {
        get
        {
            // Looked up through the localization manager on every read rather than cached.
            return ApplicationManager.instance.localizationManager.GetLocalizedValue(hintKey);
        }
    }

    public string Description
    {
        get
        {
            return ApplicationManager.instance.localizationManager.GetLocalizedValue(descriptionKey);
        }
    }

    public List<int> sentenceStartIndex;

    public List<string> statementFormats;
    public List<string> dialogNPCSentenceKeys;
    public List<string> dialogPlayerResponseKeys;


    public string descriptionKey;
    public string hintKey;

    public virtual void init(TaskData baseData)
    {
        type = baseData.type;
        targetAmount = baseData.targetAmount;
        targetName = baseData.targetName;
        targetNamePlural = baseData.targetNamePlural;
        icon = baseData.icon;
        // These lists are shared with the template rather than copied.
        sentenceStartIndex = baseData.sentenceStartIndex;
        statementFormats = baseData.statementFormats;
        dialogNPCSentenceKeys = baseData.dialogNPCSentenceKeys;
        dialogPlayerResponseKeys = baseData.dialogPlayerResponseKeys;
        descriptionKey = baseData.descriptionKey;
        hintKey = baseData.hintKey;


        currentAmountDelegate = () => { return 0; };
    }

    public string Response(int index)
    {
        return TokenReplace(ResponseDialog(index));
    }

    public string Statement(int index)
    {
        // sentenceStartIndex marks where each statement's words begin in dialogNPCSentenceKeys.
        // With starts 0, 2 and 5 and seven keys, statement 1 fills {0} to {2} from keys 2 to 4,
        // and statement 2 uses keys 5 and 6.
        int startIndex = sentenceStartIndex[index];

        int nextIndex;

        if (sentenceStartIndex.Count > index + 1)
        {
            nextIndex = sentenceStartIndex[index + 1];
        }
        else
        {
            nextIndex = dialogNPCSentenceKeys.Count;
        }

        int variableCount = nextIndex - startIndex;

        // Equal or decreasing start indices give no words, so the fixed text is returned instead.
        if(variableCount <= 0)
        {
            return "bad data";
        }

        string[] variables = new string[variableCount];

        for (int i = 0; i < variableCount; i++)
        {
            variables[i] = NPCDialog(startIndex + i);
        }

        return TokenReplace(string.Format(statementFormats[index], variables));
    }

    public string NPCDialog(int index)
    {
        return ApplicationManager.instance.localizationManager.GetLocalizedValue(dialogNPCSentenceKeys[index]);
    }

    public string ResponseDialog(int index)
    {
        return ApplicationManager.instance.localizationManager.GetLocalizedValue(dialogPlayerResponseKeys[index]);
    }

    public string TokenReplace(string s)
    {
        // [C] is capped at the target, so 7 kills toward a target of 5 shows 5; [p] becomes a
        // newline, and [X] and [Xp] become the singular and plural target names.
        return s.Replace("[p]", System.Environment.NewLine)
            .Replace("[C]", Mathf.Min(currentAmount, targetAmount).ToString())
            .Replace("[T]", targetAmount.ToString())
            .Replace("[X]", targetName)
            .Replace("[Xp]", targetNamePlural);
    }
}
