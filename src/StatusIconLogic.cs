using UnityEngine;

// Sits on PlayerStatusManager's StatusIcon, which shows and hides it. EnableIcon sends ChangeIcon,
// and the icon takes the sprite for the state asked for.
public class StatusIconLogic : MonoBehaviour
{
    public Sprite InteractSprite, DoorSprite;

    void ChangeIcon(IconStates icon)
    {
        GetComponent<SpriteRenderer>().sprite = icon == IconStates.interact ? InteractSprite : DoorSprite;
    }
}
