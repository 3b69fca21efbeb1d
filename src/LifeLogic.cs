/*
 * Each life icon sets up its own entry in the life display and passes it to the PaigeLivesUI on
 * its parent, which keeps the entries sorted by slot.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PaigeLife
{
    public Image Img;
    public Image LossImg;
    public bool LifeLost;
    /// <summary>
    /// The sort key PaigeLivesUI uses; lower slots are filled with a loss mark first.
    /// </summary>
    public int LiveSlot;

    public PaigeLife (Image img, Image losImg, bool lost, int slot)
    {
        Img = img;
        LossImg = losImg;
        LifeLost = lost;
        LiveSlot = slot;
    }
}

public class LifeLogic : MonoBehaviour
{

    public int LifeSlot;

    Image myImage;
    Image childImage;

    void Awake()
    {
        myImage = GetComponent<Image>();
        // Needs at least one child carrying an Image, which is used as the loss overlay; GetChild
        // throws if the object has no children.
        childImage = transform.GetChild(0).GetComponent<Image>();
    }

    // Start is called before the first frame update
    void Start()
    {
        PaigeLife newLife = new PaigeLife(myImage, childImage, false, LifeSlot);
        // Awake has already cached both images, so the entry is complete when the parent receives
        // it.
        transform.parent.GetComponent<PaigeLivesUI>().AddLifeUI(newLife);
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
