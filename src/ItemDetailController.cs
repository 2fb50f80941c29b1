/*
 * Fills a detail panel with an item's name, description, held count and first sprite. The count
 * comes from the inventory of the ItemMaster in the scene, and Close hides the panel's parent
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailController : MonoBehaviour
{
    public Text nameText;
    public Text contents;
    public Text inventoryCount;
    public Text inventoryCountTitle;
    public Image image;
    protected Item item;

    protected InventoryController inventory;
    // Start is called before the first frame update
    void Start()
    {
        inventory = FindObjectOfType<ItemMaster>().inventory;
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            inventoryCountTitle.text = "所持数:";
        }
        else
        {
            inventoryCountTitle.text = "Possesion:";
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual void SetItemDetail(Item i)
    {
        // SetItemDetail can run before Start, so the inventory is fetched here if it is still
        // missing.
        if(inventory== null)
        {
            inventory = FindObjectOfType<ItemMaster>().inventory;
        }
        item = i;
        nameText.text = item.itemName;
        contents.text = item.effectContents;
        inventoryCount.text = inventory.GetItemCount(item).ToString();
        image.sprite = item.sprites[0];
    }

    public void Close()
    {
        transform.parent.gameObject.SetActive(false);
    }

}
