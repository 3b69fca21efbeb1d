using UnityEngine;
using UnityEngine.UI;

// Shows the interaction text on a UI Text, ends it, and resets it when a cutscene is over.
public class InteractTextBehavior : MonoBehaviour
{
    public Text interactText;

    public void NewTextMessage(string message_)
    {
        interactText.text = message_;
        interactText.enabled = true;
    }

    public void EndText()
    {
        interactText.enabled = false;
    }

    // Clears the text and leaves it shown or hidden as asked.
    public void ResetTextBehavior(bool show_)
    {
        interactText.text = "";
        interactText.enabled = show_;
    }
}
