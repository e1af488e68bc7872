/*
 * Holds a quest row's completed mark, its label and description texts, its task type and a
 * completion flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuestListItem : MonoBehaviour
{
    public GameObject completedMark;
    public TextMeshProUGUI labelText;
    public TextMeshProUGUI descriptionText;
    public TaskType type;
    private bool isComplete;

    void Update()
    {
        if(isComplete==false)
        {
        }

    }
}
