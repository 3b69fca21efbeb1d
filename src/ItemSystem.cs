/*
 * Shows one current tale item on the HUD. Awake finds the player and the HUD images by scene name.
 * PickUpItemFunction hides every image, shows the picked one, copies its color to the bot image
 * and sets the matching weapon flag on TaleWeaponsScript. ItemToUI reads the same dictionary to
 * move the images. The named objects must exist at Awake, and each name passed in must be a
 * dictionary key.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ItemSystem : MonoBehaviour
{
    public Dictionary<string, GameObject> ItemsUIDictionary;
    public string currentItem;
    private Text currentItemText;
    private GameObject player;
    private GameObject inkbar;
    private GameObject bot;

    void Awake()
    {
        ItemsUIDictionary = new Dictionary<string, GameObject>();
        player = GameObject.Find("PlayerCharacter");
        // The HUD's objects, found by the names this class and ItemToUI read them under.
        foreach (string n in new[] { "orig", "bird", "bison", "fox" }) ItemsUIDictionary.Add(n, GameObject.Find(n));
        currentItemText = GameObject.Find("CurrentItemText").GetComponent<Text>();
        bot = GameObject.Find("bot");
    }
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void UpdateItemSet(string newitem)
    {
        currentItemText.text = "Current Tale: " + newitem;
    }

    public void PickUpItemFunction(string name)
    {
        // Hides all images and clears the state first, so only one item ever shows; currentItem is
        // then set again.
        DisableAllItems();

        currentItem = name;
        EnableItem(currentItem);
        UpdateItemSet(currentItem);
    }

    void EnableItem(string itemname)
    {
        // A zero-duration CrossFadeAlpha sets the alpha at once. A name missing from the
        // dictionary throws KeyNotFoundException here.
        ItemsUIDictionary[itemname].GetComponent<Image>().CrossFadeAlpha(1.0f, 0.0f, false);
        bot.GetComponent<Image>().color = ItemsUIDictionary[itemname].GetComponent<Image>().color;

        // Each flag is true only for its own name, so afterwards exactly one flag is on, or none
        // for "orig".
        if (itemname == "bird")
        {
            player.GetComponent<TaleWeaponsScript>().OwlEnabled = true;
        }
        else
        {
            player.GetComponent<TaleWeaponsScript>().OwlEnabled = false;
        }

        if (itemname == "bison")
        {
            player.GetComponent<TaleWeaponsScript>().BisonEnabled = true;
        }
        else
        {
            player.GetComponent<TaleWeaponsScript>().BisonEnabled = false;
        }

        if (itemname == "fox")
        {
            player.GetComponent<TaleWeaponsScript>().FoxEnabled = true;
        }
        else
        {
            player.GetComponent<TaleWeaponsScript>().FoxEnabled = false;
        }
    }

    public void DisableAllItems()
    {
        foreach (KeyValuePair<string, GameObject> entry in ItemsUIDictionary)
        {
            ItemsUIDictionary[entry.Key].GetComponent<Image>().CrossFadeAlpha(0.0f, 0.0f, false);
        }

        currentItem = string.Empty;
        currentItemText.text = "Current Tale: Empty";
        
    }
}
