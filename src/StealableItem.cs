/*
 * An item the player can take. On start, non-cash items read their price and weight from the steal
 * manager's spec table by key. PickUpItem then takes one of three paths: it banks cash at once,
 * adds the item to the bag if the weight limit allows, or places it in the single shown-item slot
 * if that slot is empty. Each non-cash path plays either the pickup or the full sound when that
 * clip is set.
 */
using UnityEngine;

public class StealableItem : MonoBehaviour
{
    public AudioClip pickupSound;
    public AudioClip fullSound;
    public ReferanceManager referanceManager;
    public bool isBreakable;
    public bool isShowable;
    public bool isItemBroken;
    public int key;

    public int itemWaight = 1;
    public int price = 5;

    [Header("when item in hands")]
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 scale;
    [Header("when item in car")]
    public Vector3 carPosition;
    public Vector3 carRotation;
    public Vector3 carScale;
    public Sprite itemIcon;
    public string ItemName;
    public Vector3 infoScale = new Vector3(10, 10, 10);
    [Header("when item in InfoPanel")]
    public Vector3 infoPosition;
    public Vector3 infoRotation;
    public bool isCash;
    [HideInInspector]
    public Vector3 currentScale;
    void Start()
    {
        if (!isCash)
        {
            // Spec x is the price and y the weight, truncated to int; a spec of (12.7, 3) gives
            // price 12 and weight 3. Cash keeps its inspector price.
            price = (int)StealManager.Instance.itemSpecs[key].x;
            itemWaight = (int)StealManager.Instance.itemSpecs[key].y;
        }
        // The object must carry an Outline component, which starts hidden.
        GetComponent<Outline>().enabled = false;
        referanceManager = ReferanceManager.Instance;
        // Records the scale to restore later; for the listed keys one is forced on each axis
        // instead.
        currentScale = transform.localScale;

        if (key == 9 || key == 12 || key == 13 || key == 15)
        {
            currentScale = new Vector3(1, 1, 1);
        }
    }

    public void PickUpItem()
    {
        if (isCash)
        {
            LevelManager.Instance.AddCash(price);
            // Cash is destroyed immediately, and the return skips every sound.
            Destroy(gameObject);
            return;
        }
        if (!isShowable)
        {
            // The limit is inclusive. With 8 in a bag of max 10, an item of weight 2 fits but
            // weight 3 gives 11 and is refused with instruction 7.
            if (referanceManager.stealManager.currentBagWeight + itemWaight <= referanceManager.stealManager.maxBagWeight)
            {
                referanceManager.stealManager.StealItem(key, gameObject, itemWaight, isShowable, itemIcon, price, ItemName);
                if (pickupSound)
                {
                    PlayAudioAtPos.PlayClipAt(pickupSound, transform.position, 0.75f, 1, 1, 1, 500);
                }
            }
            else
            {
                LevelManager.Instance.ShowInstruction(7);
                if (fullSound)
                {
                    PlayAudioAtPos.PlayClipAt(fullSound, transform.position, 0.75f, 1, 1, 1, 500);
                }
            }

        }
        else
        {
            // Showable items ignore bag weight and need the shown-item slot to be empty. When it
            // is occupied, only the full sound plays, with no instruction.
            if (referanceManager.stealManager.isShownItemPlaceEmpty)
            {
                referanceManager.stealManager.StealItem(key, gameObject, itemWaight, isShowable, itemIcon, price, ItemName);




                if (pickupSound)
                {
                    PlayAudioAtPos.PlayClipAt(pickupSound, transform.position, 0.75f, 1, 1, 1, 500);
                }
            }
            else
            {
                if (fullSound)
                {
                    PlayAudioAtPos.PlayClipAt(fullSound, transform.position, 0.75f, 1, 1, 1, 500);
                }
            }


        }
      
    }

   


}
