/*
 * Keeps track of stolen items in three stores keyed by item key: the player's bag, a car box and a
 * car trunk. Each key holds one Item record with a quantity, and its GameObject serves as the
 * template for every copy. StealItem puts pickups in the bag, either hidden and weighed or held in
 * hand, with the held item's key kept in shownItemKey. DropStoleItem, DropAndPlaceItemInCar and
 * DropItemWithCrowbarbtn take items back out. The inventory and storage panels are rebuilt from
 * the dictionaries each time they open, and OnMoveBtnClick shifts copies between bag and box
 * within weight limits.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class StealManager : Singleton<StealManager>
{
    /// <summary>
    /// Inspector-set reference, used alongside the static ReferanceManager.instance and Instance
    /// accessors.
    /// </summary>
    public ReferanceManager referanceManager;
    [Header("price               Weight")]
    public Vector2[] itemSpecs;   

    /// <summary>
    /// Bag weight rises only for non-showable pickups and falls by StealableItem.itemWaight on
    /// drops and moves. Each weight is divided by its maximum to scale a fill bar, so bag weight 3
    /// of 5 gives a height of 0.6.
    /// </summary>
    public int currentBagWeight, currentBoxWeight;
    public int maxBagWeight = 5, maxBoxWeight = 30;

    /// <summary>
    /// Each dictionary holds at most one entry per key, and repeated copies only raise quantity. A
    /// box entry created by a move reuses the bag entry's GameObject. A trunk entry created by
    /// DropAndPlaceItemInCar is the very same Item object the bag held.
    /// </summary>
    private Dictionary<int, Item> itemsInBag, itemsCarBox, itemsCarTrunk;
    /// <summary>
    /// Set when a showable item is taken in hand, and reset to 0 when it is dropped.
    /// DropAndPlaceItemInCar leaves it as it is.
    /// </summary>
    public int shownItemKey;
    public bool isShownItemPlaceEmpty = true;

    /// <summary>
    /// Set by ShowItemInfo and cleared by onBackBtnClick, so the preview only spins while the info
    /// panel is open.
    /// </summary>
    bool canRotateinfoObjectParent = false;

    /// <summary>
    /// The dictionaries are built here so they exist before Start runs and before any pickup or
    /// panel call touches them.
    /// </summary>
    private void Awake() {
        itemsInBag = new Dictionary<int, Item>();
        itemsCarBox = new Dictionary<int, Item>();
        itemsCarTrunk = new Dictionary<int, Item>();
    }

    void Start()
    {
        
        
    }

    /// <summary>
    /// Turns the preview parent 3 degrees per frame about its own up axis, so the spin speed
    /// follows the frame rate.
    /// </summary>
    void Update() {
        if (canRotateinfoObjectParent) {
            ReferanceManager.instance.InfoObjectParent.transform.Rotate(ReferanceManager.instance.InfoObjectParent.transform.up, 3f);
        }
    }

    /// <summary>
    /// The non-showable path keeps the first copy's GameObject as the template and hides it. Later
    /// copies only raise quantity, and their own objects are destroyed after 5 seconds. The
    /// showable path uses Add, so the key must not already be in the bag.
    /// </summary>
    public void StealItem(int key, GameObject go,int weight, bool isShowable, Sprite itemIcon, int price, string ItemName) {
        // Objects with these keys are moved under this manager's grandparent with unit scale
        // before either path runs.
        if (key == 9 || key == 12 || key == 13 || key == 15) {
            go.transform.SetParent(transform.parent.parent);
            go.transform.localScale = new Vector3(1, 1, 1);
        }
        if (!isShowable) {
            if (itemsInBag.ContainsKey(key)) {
                itemsInBag[key].quantity++;
                Destroy(go, 5f);
            }
            else {
                itemsInBag.Add(key, new Item(go, 1, itemIcon, price, ItemName));
            }
            // Weight is added for every non-showable copy, new or repeated. For example, bag 2
            // plus weight 1 gives 3. Showable items add no weight, which is why drops skip the
            // subtraction for them.
            currentBagWeight += weight;
            go.SetActive(false);
        }
        else {
            // Physics and the collider are switched off so the held object stays fixed on the hand
            // parent instead of falling or colliding.
            go.GetComponent<Rigidbody>().isKinematic = true;
            go.GetComponent<BoxCollider>().enabled = false;
            itemsInBag.Add(key, new Item(go, 1, itemIcon, price, ItemName));
            go.transform.parent = referanceManager.parentOfShowableItem.transform;
            go.transform.localPosition = Vector3.zero;
            // The final local pose comes from the offsets stored on the item's StealableItem
            // component.
            go.transform.localPosition = go.GetComponent<StealableItem>().position;
            go.transform.localScale = go.GetComponent<StealableItem>().scale;
            go.transform.localRotation = Quaternion.Euler(go.GetComponent<StealableItem>().rotation);
            referanceManager.showableItemHand.SetActive(true);
            ReferanceManager.Instance.playerArms.SetActive(false);
            // Switches to weapon slot 0 and hides the arms while the item is held. The drop
            // methods turn the arms back on.
            referanceManager.playerWeapon.GetComponent<PlayerWeapons>().selectWeaponLocal(0);
            
            
            
            ReferanceManager.Instance.levelManager.isWeaponHold = false;
            shownItemKey = key;
            isShownItemPlaceEmpty = false;
            ReferanceManager.instance.dropShownItemBtn.SetActive(true);
            go.layer = LayerMask.NameToLayer("Gun");
            // The trunk collider is enabled only while something is held. The drop and place
            // methods disable it again.
            ReferanceManager.instance.CarDikiTrunkForPaceItem.GetComponent<BoxCollider>().enabled = true;
            LevelManager.instance.ShowInstruction(8);
            
            // When a key that was placed in the trunk is picked up again, the trunk count falls by
            // one. A quantity of 2 becomes 1, and a quantity of 1 removes the entry.
            if (itemsCarTrunk.ContainsKey(shownItemKey)) {
                
                if (itemsCarTrunk[shownItemKey].quantity > 1) {
                    itemsCarTrunk[shownItemKey].quantity = itemsCarTrunk[shownItemKey].quantity - 1;
                }
                else {
                    itemsCarTrunk.Remove(shownItemKey);
                }
            }
            
        }
        // Refreshes the HUD bag bar after the weight may have changed.
        CheckBagFilling();
    }

    /// <summary>
    /// Rebuilds the inventory list by reusing existing button rows, destroying surplus rows and
    /// instantiating missing ones. With 5 rows and 3 entries, rows 3 and 4 are destroyed. Destroy
    /// takes effect at the end of the frame, so childCount does not shrink while the foreach runs.
    /// </summary>
    public void onInventoryBtnClick() {
        var i = 0;
        GameObject b;
        
        for (int a = itemsInBag.Count; a < referanceManager.inventoryButtonParent.transform.childCount; a++) {
            Destroy(referanceManager.inventoryButtonParent.transform.GetChild(a).gameObject);
        }
        foreach (var item in itemsInBag) {
            
            // Entry i reuses row i when it exists. For example, 2 rows and 4 entries means two new
            // rows are created from inventoryButtonLayout.
            if (i < referanceManager.inventoryButtonParent.transform.childCount) {
                b = referanceManager.inventoryButtonParent.transform.GetChild(i).gameObject;
            }
            else {
                b = Instantiate(referanceManager.inventoryButtonLayout);
                b.transform.SetParent(referanceManager.inventoryButtonParent.transform);
            }
            i++;

            b.transform.localScale = new Vector3(1f, 1f, 1f);
            b.transform.GetChild(0).GetComponent<Image>().sprite = item.Value.itemIcon;
            // Listeners are cleared first so a reused row never also fires the callback of the
            // entry it showed before.
            b.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
            // The foreach variable is fresh on each pass, so each row's lambda keeps its own key.
            b.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                ShowItemInfo(item.Key);
            });
            b.transform.GetChild(1).GetComponent<Text>().text = item.Value.itemName;
            b.transform.GetChild(2).GetComponent<Text>().text = item.Value.quantity.ToString() ;
            b.transform.GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
            b.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
            {
                DropStoleItem(item.Key);
            });            
        }
        // With an empty bag the panel closes and the game unpauses. This is how the panel
        // disappears after DropStoleItem removes the last entry and calls back into this method.
        if (itemsInBag.Count > 0) {
            ReferanceManager.instance.levelManager.CallTogglePause(true);
            referanceManager.inventoryPanel.SetActive(true);
            ReferanceManager.instance.mniMap.SetActive(false);
            ReferanceManager.instance.playerControles.SetActive(false);
            ReferanceManager.instance.crossHair.GetComponent<Image>().enabled = false;
        }
        else {
            referanceManager.inventoryPanel.SetActive(false);
            ReferanceManager.instance.mniMap.SetActive(true);
            ReferanceManager.instance.playerControles.SetActive(true);
            ReferanceManager.instance.mniMap.SetActive(true);
            ReferanceManager.instance.crossHair.GetComponent<Image>().enabled = true;
            ReferanceManager.instance.levelManager.CallTogglePause(false);
        }

    }

    /// <summary>
    /// Switches the canvas to ScreenSpaceCamera and enables the info camera so a 3D clone can
    /// appear with the UI. The clone comes from the bag's template and is placed under
    /// InfoObjectParent. onBackBtnClick destroys only child 0, so one preview is expected at a
    /// time.
    /// </summary>
    public void ShowItemInfo(int key) {
        ReferanceManager.instance.mainCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        ReferanceManager.instance.infoPanelCamera.GetComponent<Camera>().enabled = true;
        // Hidden non-showable templates are inactive, so the clone starts inactive and is switched
        // on further down.
        var temp = Instantiate(itemsInBag[key].item, Vector3.zero, Quaternion.identity, ReferanceManager.instance.InfoObjectParent.transform);
        temp.layer = LayerMask.NameToLayer("Default");
        temp.GetComponent<Rigidbody>().isKinematic = true;
        temp.transform.localPosition = temp.GetComponent<StealableItem>().infoPosition;
        temp.transform.localRotation = Quaternion.Euler( temp.GetComponent<StealableItem>().infoRotation);
        // Scale is applied to the rotating parent rather than to the clone itself.
        ReferanceManager.instance.InfoObjectParent.transform.localScale = temp.GetComponent<StealableItem>().infoScale;
        ReferanceManager.instance.InfoPanel.transform.GetChild(0).GetComponent<Text>().text = temp.GetComponent<StealableItem>().ItemName;
        ReferanceManager.instance.InfoPanel.transform.GetChild(1).GetComponent<Text>().text = itemsInBag[key].quantity.ToString();
        ReferanceManager.instance.InfoPanel.transform.GetChild(2).GetComponent<Text>().text = temp.GetComponent<StealableItem>().price.ToString();
        ReferanceManager.instance.InfoPanel.SetActive(true);
        temp.SetActive(true);
        canRotateinfoObjectParent = true;
    }

    /// <summary>
    /// Reverses ShowItemInfo: restores overlay rendering, disables the info camera, removes the
    /// preview clone and stops the spin.
    /// </summary>
    public void onBackBtnClick() {
        ReferanceManager.instance.mainCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        ReferanceManager.instance.infoPanelCamera.GetComponent<Camera>().enabled = false;
        ReferanceManager.instance.InfoPanel.SetActive(false);
        Destroy(ReferanceManager.instance.InfoObjectParent.transform.GetChild(0).gameObject);
        canRotateinfoObjectParent = false;
    } 

    /// <summary>
    /// With more than one copy, a fresh clone is dropped at the position of the player's first
    /// child, and the template stays in the bag. Quantity 3 becomes 2, and bag weight falls by
    /// itemWaight. The last copy releases the template itself and removes the entry.
    /// </summary>
    public void DropStoleItem(int key) {
        int tempq = itemsInBag[key].quantity;
        tempq--;
       
        if (tempq > 0) {
            GameObject temp = Instantiate(itemsInBag[key].item, referanceManager.FPSplayer.transform.GetChild(0).position, Quaternion.identity);
            temp.layer = LayerMask.NameToLayer("Default");
            temp.GetComponent<BoxCollider>().enabled = true;
            temp.GetComponent<Rigidbody>().isKinematic = false;
            temp.SetActive(true);
            // Weight is read from the template's StealableItem, not from the value that StealItem
            // received.
            currentBagWeight -= itemsInBag[key].item.GetComponent<StealableItem>().itemWaight;
            itemsInBag[key].quantity = tempq;
        }
        else {
            GameObject temp = itemsInBag[key].item;
            temp.transform.parent = transform.parent.parent;
            temp.transform.localScale = temp.GetComponent<StealableItem>().currentScale;
            temp.GetComponent<BoxCollider>().enabled = true;
            temp.GetComponent<Rigidbody>().isKinematic = false;
            temp.transform.position = referanceManager.FPSplayer.transform.GetChild(0).position;
            temp.layer = LayerMask.NameToLayer("Default");
            temp.SetActive(true);
            // A showable item frees the hand and restores the arms. No weight is subtracted
            // because StealItem added none for it.
            if (itemsInBag[key].item.GetComponent<StealableItem>().isShowable) {
                isShownItemPlaceEmpty = true;
                ReferanceManager.Instance.playerArms.SetActive(true);
                shownItemKey = 0;
                ReferanceManager.instance.dropShownItemBtn.SetActive(false);
                referanceManager.showableItemHand.SetActive(false);
                ReferanceManager.instance.CarDikiTrunkForPaceItem.GetComponent<BoxCollider>().enabled = false;
            }
            else {
                currentBagWeight -= itemsInBag[key].item.GetComponent<StealableItem>().itemWaight;
            }
            itemsInBag.Remove(key);

        }
        CheckBagFilling();
        // Redraws the inventory, which also closes the panel when the bag is now empty.
        onInventoryBtnClick();
    }

    /// <summary>
    /// Sets the bar height to current over maximum bag weight. The float cast keeps 3/5 at 0.6
    /// instead of integer 0. The bar turns red, and instruction 4 is shown, only when the weight
    /// equals the maximum exactly; every other value is green.
    /// </summary>
    void CheckBagFilling() {
        ReferanceManager.instance.inventoryButton.transform.GetChild(0).localScale = new Vector3(1, ((float)currentBagWeight / maxBagWeight), 1);
        if (currentBagWeight == maxBagWeight) {
            ReferanceManager.instance.inventoryButton.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 0, 0, 0.5f);
            LevelManager.instance.ShowInstruction(4);
        }
        else {
            ReferanceManager.instance.inventoryButton.transform.GetChild(0).GetComponent<Image>().color = new Color(0, 1, 0, 0.5f);
        }
    }

    /// <summary>
    /// Moves the held item into the car trunk. A new trunk entry is the bag's own Item object, and
    /// an existing entry gains one. The template is reparented to the trunk at the car offsets, and
    /// the hand, arms, button and trunk collider are reset.
    /// </summary>
    public void DropAndPlaceItemInCar() {
        if (itemsInBag.ContainsKey(shownItemKey)) {
            if (itemsCarTrunk.ContainsKey(shownItemKey)) {
                itemsCarTrunk[shownItemKey].quantity = itemsCarTrunk[shownItemKey].quantity + 1;
            }
            else {
                // The same Item reference moves across, so the quantity later read or lowered by
                // StealItem is this record.
                itemsCarTrunk.Add(shownItemKey, itemsInBag[shownItemKey]);
            }
            GameObject temp = itemsInBag[shownItemKey].item;
            
            temp.transform.parent = ReferanceManager.instance.CarDikiTrunkForPaceItem.transform;
            temp.GetComponent<BoxCollider>().enabled = true;
            temp.GetComponent<Rigidbody>().isKinematic = false;
            temp.transform.position = referanceManager.FPSplayer.transform.GetChild(0).position;
            temp.layer = LayerMask.NameToLayer("Default");
            temp.transform.localPosition = temp.GetComponent<StealableItem>().carPosition;
            temp.transform.localScale = temp.GetComponent<StealableItem>().carScale;
            temp.transform.localRotation = Quaternion.Euler(temp.GetComponent<StealableItem>().carRotation);
            temp.SetActive(true);
            temp.transform.localPosition = temp.GetComponent<StealableItem>().carPosition;
            isShownItemPlaceEmpty = true;
            ReferanceManager.Instance.playerArms.SetActive(true);
            referanceManager.showableItemHand.SetActive(false);
            itemsInBag.Remove(shownItemKey);
            ReferanceManager.instance.dropShownItemBtn.SetActive(false);
            ReferanceManager.instance.CarDikiTrunkForPaceItem.GetComponent<BoxCollider>().enabled = false;
        }
        // Runs even when nothing was held, so placing the last item can open the progress summary.
        ShowProgress();
    }

    /// <summary>
    /// Needs shownItemKey to be present in the bag, because the lookup has no guard. The whole
    /// entry is removed whatever its quantity, and the template is dropped at the player's first
    /// child.
    /// </summary>
    public void DropItemWithCrowbarbtn() {
        GameObject temp = itemsInBag[shownItemKey].item;
        temp.transform.parent = transform.parent.parent;
        temp.transform.localScale = temp.GetComponent<StealableItem>().currentScale;
        temp.GetComponent<BoxCollider>().enabled = true;
        temp.GetComponent<Rigidbody>().isKinematic = false;
        temp.transform.position = referanceManager.FPSplayer.transform.GetChild(0).position;
        temp.layer = LayerMask.NameToLayer("Default");
        temp.SetActive(true);
        if (itemsInBag[shownItemKey].item.GetComponent<StealableItem>().isShowable) {
            isShownItemPlaceEmpty = true;
            ReferanceManager.Instance.playerArms.SetActive(true);
            referanceManager.showableItemHand.SetActive(false);
            ReferanceManager.instance.CarDikiTrunkForPaceItem.GetComponent<BoxCollider>().enabled = false;
        }
        itemsInBag.Remove(shownItemKey);
        shownItemKey = 0;
        ReferanceManager.instance.dropShownItemBtn.SetActive(false);
    }

    /// <summary>
    /// Returns before pausing when both the bag and the box are empty. Otherwise it pauses and
    /// rebuilds the bag and box columns with the same row-reuse scheme as the inventory.
    /// </summary>
    public void StorageBtnClick() {
        GameObject g;
        if (itemsInBag.Count == 0 && itemsCarBox.Count == 0) {
            return;
        }
        ReferanceManager.instance.levelManager.CallTogglePause(true);
        var i = 0;
        for (int a = itemsInBag.Count; a < ReferanceManager.instance.StoragebagbtnParent.transform.childCount; a++) {
            Destroy(ReferanceManager.instance.StoragebagbtnParent.transform.GetChild(a).gameObject);
        }
        for (int a = itemsCarBox.Count; a < ReferanceManager.instance.StorageBoxbtnParent.transform.childCount; a++) {
            Destroy(ReferanceManager.instance.StorageBoxbtnParent.transform.GetChild(a).gameObject);
        }
        foreach (var item in itemsInBag) {
            if (i < ReferanceManager.instance.StoragebagbtnParent.transform.childCount) {
                g = ReferanceManager.instance.StoragebagbtnParent.transform.GetChild(i).gameObject;
            }
            else {
                g = Instantiate(ReferanceManager.instance.StorageBtnLayout);
                g.transform.SetParent(ReferanceManager.instance.StoragebagbtnParent.transform);
            }
            i++;
            g.transform.localScale = new Vector3(1f, 1f, 1f);
            g.transform.GetChild(0).GetComponent<Image>().sprite = item.Value.itemIcon;
            g.transform.GetChild(1).GetComponent<Text>().text = item.Value.itemName;
            g.transform.GetChild(2).GetComponent<Text>().text = item.Value.quantity.ToString();
            // Each row's Move button calls OnMoveBtnClick with its key and a flag telling whether
            // the row belongs to the bag (true) or the box (false).
            g.transform.GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
            g.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
            {
                OnMoveBtnClick(item.Key,g,true);
            });
            // Showable bag items cannot be stored, so their row is built and then destroyed at the
            // end of the frame.
            if (item.Value.item.GetComponent<StealableItem>().isShowable) {
                Destroy(g);
            }
        }
        i = 0;
        foreach (var item in itemsCarBox) {
            if (i < ReferanceManager.instance.StorageBoxbtnParent.transform.childCount) {
                g = ReferanceManager.instance.StorageBoxbtnParent.transform.GetChild(i).gameObject;
            }
            else {
                g = Instantiate(ReferanceManager.instance.StorageBtnLayout);
                g.transform.SetParent(ReferanceManager.instance.StorageBoxbtnParent.transform);
            }
            i++;
            g.transform.localScale = new Vector3(1f, 1f, 1f);
            g.transform.GetChild(0).GetComponent<Image>().sprite = item.Value.itemIcon;
            g.transform.GetChild(1).GetComponent<Text>().text = item.Value.itemName;
            g.transform.GetChild(2).GetComponent<Text>().text = item.Value.quantity.ToString();
            g.transform.GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
            g.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
            {
                OnMoveBtnClick(item.Key, g, false);
            });
        }
        
        if (itemsInBag.Count > 0 || itemsCarBox.Count > 0) {
            ReferanceManager.instance.StoragePannel.SetActive(true);
            ReferanceManager.instance.mniMap.SetActive(false);
            ReferanceManager.instance.playerControles.SetActive(false);
            ReferanceManager.instance.crossHair.GetComponent<Image>().enabled = false;
            // Refreshes both storage fill bars with the current weights.
            storageFillUps();
        }
        else {
            ReferanceManager.instance.StoragePannel.SetActive(false);
            ReferanceManager.instance.playerControles.SetActive(true);
            ReferanceManager.instance.mniMap.SetActive(true);
            ReferanceManager.instance.crossHair.GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// Uses the same ratio and colour rule as CheckBagFilling for both bars. Box weight 12 of 30
    /// gives a height of 0.4.
    /// </summary>
    private void storageFillUps() {
        ReferanceManager.instance.storageBagFill.transform.localScale = new Vector3(1, ((float)currentBagWeight / maxBagWeight), 1);
        if (currentBagWeight == maxBagWeight)
        {
            ReferanceManager.instance.storageBagFill.GetComponent<Image>().color = new Color(1, 0, 0, 0.5f);
        }
        else {
            ReferanceManager.instance.storageBagFill.GetComponent<Image>().color = new Color(0, 1, 0, 0.5f);
        }

        ReferanceManager.instance.storageBoxFill.transform.localScale = new Vector3(1, ((float)currentBoxWeight / maxBoxWeight), 1);
        if (currentBoxWeight == maxBoxWeight)
        {
            ReferanceManager.instance.storageBoxFill.GetComponent<Image>().color = new Color(1, 0, 0, 0.5f);
        }
        else
        {
            ReferanceManager.instance.storageBoxFill.GetComponent<Image>().color = new Color(0, 1, 0, 0.5f);
        }
    }

    /// <summary>
    /// Moves one copy between the bag and the box and shifts its weight; for example, weight 2
    /// lowers bag weight by 2 and raises box weight by 2. The box entry gets its own new Item
    /// sharing the template GameObject. A copy that would take the receiving store past its
    /// maximum weight is not moved.
    /// </summary>
    public void OnMoveBtnClick(int key, GameObject sender,bool isBag) {
            if (isBag) {
                // A held showable item is never moved into the box.
                if (itemsInBag[key].item.GetComponent<StealableItem>().isShowable) {
                    return;
                }
                var weight = itemsInBag[key].item.GetComponent<StealableItem>().itemWaight;
                // Box 28 plus weight 3 makes 31, which is over 30, so nothing changes.
                if (currentBoxWeight + weight > maxBoxWeight) {
                    return;
                }
                // With several copies one is split off and the bag entry remains. With the last
                // copy the bag entry is removed after the box gains it.
                if (itemsInBag[key].quantity > 1) {
                    if (itemsCarBox.ContainsKey(key)) {
                        itemsCarBox[key].quantity += 1;
                    }
                    else {
                        itemsCarBox.Add(key, new Item(itemsInBag[key].item, 1, itemsInBag[key].itemIcon, itemsInBag[key].price, itemsInBag[key].itemName));
                    }
                    itemsInBag[key].quantity--;
                }
                else {
                    if (itemsCarBox.ContainsKey(key)) {
                        itemsCarBox[key].quantity += 1;
                    }
                    else {
                    itemsCarBox.Add(key, new Item(itemsInBag[key].item, 1, itemsInBag[key].itemIcon, itemsInBag[key].price, itemsInBag[key].itemName));
                    }
                    itemsInBag.Remove(key);
                }
                currentBagWeight -= weight;
                currentBoxWeight += weight;
            }
            else {
                // Bag 4 plus weight 2 makes 6, which is over 5, so the copy stays in the box.
                var weight = itemsCarBox[key].item.GetComponent<StealableItem>().itemWaight;
                if (currentBagWeight + weight > maxBagWeight) {
                    return;
                }
                if (itemsCarBox[key].quantity > 1) {
                    if (itemsInBag.ContainsKey(key)) {
                        itemsInBag[key].quantity += 1;
                    }
                    else {
                        itemsInBag.Add(key, new Item(itemsCarBox[key].item, 1, itemsCarBox[key].itemIcon, itemsCarBox[key].price, itemsCarBox[key].itemName));
                    }
                    itemsCarBox[key].quantity--;
                }
                else {
                    if (itemsInBag.ContainsKey(key)) {
                        itemsInBag[key].quantity += 1;
                    }
                    else {
                    itemsInBag.Add(key, new Item(itemsCarBox[key].item, 1, itemsCarBox[key].itemIcon, itemsCarBox[key].price, itemsCarBox[key].itemName));
                    }
                    itemsCarBox.Remove(key);
                }
                currentBagWeight += weight;
                currentBoxWeight -= weight;
            }
        // Redraws both columns so quantities and rows match the new state.
        StorageBtnClick();
        storageFillUps();
    }

    /// <summary>
    /// Closes the storage panel, restores the HUD and refreshes the bag bar, since moves may have
    /// changed bag weight. Then it unpauses.
    /// </summary>
    public void OnStorageBackBtnclick() {
        ReferanceManager.instance.StoragePannel.SetActive(false);
        ReferanceManager.instance.playerControles.SetActive(true);
        ReferanceManager.instance.mniMap.SetActive(true);
        ReferanceManager.instance.crossHair.GetComponent<Image>().enabled = true;
        CheckBagFilling();
        ReferanceManager.instance.levelManager.CallTogglePause(false);
    }
    /// <summary>
    /// Opens the progress summary only when nothing is held and the bag is empty.
    /// </summary>
    public void ShowProgress() {
        if (isShownItemPlaceEmpty && itemsInBag.Count == 0) {
            ReferanceManager.instance.progressPanel.SetActive(true);
            ReferanceManager.instance.minimapParent.SetActive(false);
            StartCoroutine(playAnimation());
        }  
    }
    /// <summary>
    /// Lays out box entries first, then trunk entries, as rows parked at x 1600. Each row is then
    /// tweened into two columns, one row every 0.5 seconds. Afterwards the grid layout takes over,
    /// and the bar scales to the stored money divided by 10000.
    /// </summary>
    IEnumerator playAnimation() {
        ReferanceManager.instance.progressBarFill.transform.localScale = new Vector3(0,1,1);
        ReferanceManager.instance.minimapParent.SetActive(false);
        ReferanceManager.instance.playerControles.SetActive(false);
        ReferanceManager.instance.crossHair.SetActive(false);
        var i = 0;
        var posY = 16f;
        GameObject go;
        foreach (var item in itemsCarBox) {
            if (i < ReferanceManager.instance.progressContent.transform.childCount) {
                go = ReferanceManager.instance.progressContent.transform.GetChild(i).gameObject;
            }
            else {
                go = Instantiate(ReferanceManager.instance.progressItemLayout);
                go.transform.SetParent(ReferanceManager.instance.progressContent.transform);
            }
            
            i++;
            go.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            // i is already incremented here, so rows 1, 2 and 3 sit at y 16, -129 and -129, and y
            // drops 145 on every even count.
            if (i % 2 == 0) {
                posY -= 145;
            }
            go.transform.localPosition = new Vector3(1600f, posY, 0f);
            go.transform.GetChild(0).GetComponent<Image>().sprite = item.Value.itemIcon;
            go.transform.GetChild(1).GetComponent<Text>().text = item.Value.itemName;
            go.transform.GetChild(2).GetComponent<Text>().text = item.Value.quantity.ToString();
        }
        // i carries on from the box loop, so trunk rows continue after the box rows in the same
        // children.
        foreach (var item in itemsCarTrunk)
        {
            if (i < ReferanceManager.instance.progressContent.transform.childCount)
            {
                go = ReferanceManager.instance.progressContent.transform.GetChild(i).gameObject;
            }
            else
            {
                go = Instantiate(ReferanceManager.instance.progressItemLayout);
                go.transform.SetParent(ReferanceManager.instance.progressContent.transform);
            }

            i++;
            go.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            if (i % 2 == 0)
            {
                posY -= 145;
            }
            go.transform.localPosition = new Vector3(1600f, posY, 0f);
            go.transform.GetChild(0).GetComponent<Image>().sprite = item.Value.itemIcon;
            go.transform.GetChild(1).GetComponent<Text>().text = item.Value.itemName;
            go.transform.GetChild(2).GetComponent<Text>().text = item.Value.quantity.ToString();
        }

        posY = 16f;
        i = 0;
        while (i < ReferanceManager.instance.progressContent.transform.childCount) {
            // Even indices lower y first and go to x -474, and the following odd index shares that
            // y at x 500. Children 0 and 1 land at y -129, and children 2 and 3 at y -274.
            if (i % 2 == 0) {
                posY -= 145;
                iTween.MoveTo(ReferanceManager.instance.progressContent.transform.GetChild(i).gameObject, iTween.Hash("x", -474f,"y",posY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            }
            else {
                iTween.MoveTo(ReferanceManager.instance.progressContent.transform.GetChild(i).gameObject, iTween.Hash("x", 500f,"y",posY, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            }
            yield return new WaitForSeconds(0.5f);
            i++;
        }
        ReferanceManager.instance.progressContent.GetComponent<GridLayoutGroup>().enabled = true;
        
        // For example, a stored money value of 2500 gives an x scale of 0.25, reached over 0.5
        // seconds.
        iTween.ScaleTo(ReferanceManager.instance.progressBarFill, iTween.Hash("x", (PlayerPrefs.GetInt("money") / 10000f), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.linear));
        // Records in PlayerPrefs that the progress summary has been shown.
        PlayerPrefs.SetInt("isShownProgress", 1);
    }
    /// <summary>
    /// One stack per key. item is the template GameObject that clones are made from and that is
    /// released for the last copy, and quantity is the count kept in that store.
    /// </summary>
    class Item {
        public GameObject item;
        public int quantity;
        public Sprite itemIcon;
        public int price;
        public string itemName;
        public Item(GameObject item, int quantity, Sprite icon, int price,string itemName) {
            this.item = item;
            this.quantity = quantity;
            this.itemIcon = icon;
            this.price = price;
            this.itemName = itemName;
        }
    }
}
