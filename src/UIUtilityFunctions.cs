using UnityEngine;

// One place for the drum game and the endless run to switch their UI; the work is done by
// BunDrumUILogic and PaigeLivesUI.
public class UIUtilityFunctions : MonoBehaviour
{
    public static UIUtilityFunctions Self;

    public BunDrumUILogic DrumUI;
    public PaigeLivesUI LivesUI;

    void Awake()
    {
        if (Self == null)
        {
            Self = this;
        }
    }

    public void ActivateDrumUI()
    {
        DrumUI.ActivateUIElements();
    }

    public void DeactiateDrumUI()
    {
        DrumUI.DisableUIElements();
    }

    // Every life back and shown.
    public void ResetLives()
    {
        LivesUI.DisableLives(true);
        LivesUI.EnableLives();
    }

    public void ActivateLives()
    {
        LivesUI.EnableLives();
    }

    public void DeactivateLives()
    {
        LivesUI.DisableLives();
    }

    public void LoseLife()
    {
        LivesUI.LoseLife();
    }
}
