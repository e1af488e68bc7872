/*
 * Writes the given text into the TextMeshPro label of the AgentOutput child, which Start looks up
 * by name.
 */
using TMPro;
using UnityEngine;

public class AgentPanel : MonoBehaviour {

    private TextMeshProUGUI AgentOutput;

    void Start()
    {
        AgentOutput = transform.Find("AgentOutput").GetComponent<TextMeshProUGUI>();
    }
    
    public void SetText(string text)
    {
        AgentOutput.text = text;
    }
}
