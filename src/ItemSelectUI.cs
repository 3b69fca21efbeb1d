/*
 * Drives the previous, selected and next inventory icons. Each setter takes an inventory index,
 * with -1 meaning DefItemIcon, and fetches the sprite through PlayerStaticFuntions. Self is
 * claimed in Awake, and Update claims it again whenever it reads as null, so another instance
 * takes over once the first is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSelectUI : MonoBehaviour
{
    public static ItemSelectUI Self;
    public Sprite DefItemIcon;

    public Image SelectedIcon;
    public Image PrevIcon;
    public Image NextIcon;

	// Use this for initialization
	void Awake ()
    {
        if (Self == null)
        {
            Self = this;
        }
	}
	
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(ItemSelectUI.Self == null)
        {
            ItemSelectUI.Self = this;
        }
    }

    public void SetSelectedIcon(int selectItemNum)
    {
        // Only -1 selects the default; any other value is passed on unchanged as an index.
        if (selectItemNum == -1)
        {
            SelectedIcon.sprite = DefItemIcon;
        }
        else
        {
            SelectedIcon.sprite = PlayerStaticFuntions.Self.GetInventorySprite(selectItemNum);
        }
    }

    public void SetNextIcon(int nextItemNum)
    {
        if (nextItemNum == -1)
        {
            NextIcon.sprite = DefItemIcon;
        }
        else
        {
            NextIcon.sprite = PlayerStaticFuntions.Self.GetInventorySprite(nextItemNum);
        }
    }

    public void SetPrevIcon(int prevItemNum)
    {
        if (prevItemNum == -1)
        {
            PrevIcon.sprite = DefItemIcon;
        }
        else
        {
            PrevIcon.sprite = PlayerStaticFuntions.Self.GetInventorySprite(prevItemNum);
        }

    }
}
