/*
 * Builds the whole level in code and hands it out through public fields, so the example can reach
 * any part without searching. Load resets the engine, lets Build wire every object and reference
 * under an inactive root, then activates the root and runs one frame. That way every script wakes
 * with its references already set and gets Start. Walk, Press, Rows and Instruction are the host's
 * inputs and readouts. They rely on the child order that Build and Row give the UI: list rows as
 * icon, name, count, button, and one instruction text per message.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds the level as the Unity scene would hold it, with the inspector's values filled in, under
/// one inactive root that is activated last, as a scene load. The house spans -10 to 10 on x and z;
/// the thief's car stands south of it, the resident between them and the police car far off.
/// </summary>
public class Scene
{
    /// <summary>
    /// Build makes one Text child per entry in this order, and ShowInstruction activates the child
    /// at its index. So index 7 shows "The bag is too heavy", and reordering this array changes
    /// what every index shows.
    /// </summary>
    public static readonly string[] Instructions =
    {
        "Find the loot", "Break in quietly", "Open the door", "The police are coming!", "Hurry, get out!",
        "Open the car", "Sit in the car", "The bag is too heavy", "Take it to the car trunk",
    };

    public GameObject root, player, instructionPannel, inventoryPanel, inventoryRows, storagePannel, storageBagRows,
        storageBoxRows, progressPanel, progressContent, progressBarFill, gameOverPannel, playerControles, officer,
        trunk, playerCarObject, finish, thiefArrested, thiefKnockedDown, carHitCamera;
    public ReferanceManager referanceManager;
    public StealManager stealManager;
    public LevelManager levelManager;
    public PlayerInHouse house;
    public StealableItem cash, laptop, laptop2, jewellery, jewellery2, tv;
    public Charactor resident;
    public PlayerDetection residentDetection, officerDetection;
    public PoliceCar policeCar;
    public PoliceMan policeMan;
    public policemanCam arrestCam;
    public FPSPlayer fpsPlayer;

    public static Scene Load()
    {
        // Reset comes first so objects, timers and PlayerPrefs from an earlier load are gone
        // before anything new is made.
        Engine.Reset();
        var scene = new Scene();
        scene.Build();
        // Scripts on an inactive root get no Awake or OnEnable until it turns active, so every
        // field Build set is in place when they wake. The following frame sends Start.
        scene.root.SetActive(true);
        Engine.Frame();
        return scene;
    }

    /// <summary>Moves the player there and lets half a second pass, so the triggers answer.</summary>
    public void Walk(Vector3 position)
    {
        // The player is teleported, not walked, so only triggers at the destination can fire. The
        // 0.5 s is 25 frames.
        player.transform.position = position;
        Engine.Run(0.5f);
    }

    /// <summary>Clicks the button on the row's child, as the player's touch would.</summary>
    public void Press(GameObject rows, int row, int child) => rows.transform.GetChild(row).GetChild(child).GetComponent<Button>().onClick.Invoke();

    /// <summary>The rows' names and counts as the list shows them, e.g. "[Laptop x2, TV x1]".</summary>
    public string Rows(GameObject rows) => "[" + string.Join(", ", Enumerable.Range(0, rows.transform.childCount)
        .Select(rows.transform.GetChild).Select(t => $"{t.GetChild(1).GetComponent<Text>().text} x{t.GetChild(2).GetComponent<Text>().text}")) + "]";

    /// <summary>The message that the instruction panel shows, or "none".</summary>
    public string Instruction()
    {
        Transform pannel = instructionPannel.transform;
        if (!instructionPannel.activeSelf)
            return "none";
        // If the panel is shown but no child is active, FirstOrDefault yields null, and the
        // example prints an empty message.
        return Enumerable.Range(0, pannel.childCount).Select(pannel.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.GetComponent<Text>().text).FirstOrDefault();
    }

    static GameObject Make(string name, GameObject parent, Vector3 position, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        // The position is set after parenting, so it is relative to the parent. With no parent it
        // is a world position.
        go.transform.localPosition = position;
        // Components are added in the order given. Under the inactive root, none of them wake
        // until Load activates it.
        foreach (Type type in components)
            go.AddComponent(type);
        return go;
    }

    static GameObject Make(string name, GameObject parent, params Type[] components) => Make(name, parent, Vector3.zero, components);

    static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger, bool enabled = true)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        // A collider built disabled is skipped by Engine's physics, so it gives no trigger
        // messages until a script enables it.
        box.enabled = enabled;
        return box;
    }

    /// <summary>A list row as the prefab holds it: icon, name, count and, for buttons, one button.</summary>
    static GameObject Row(string name, GameObject parent, bool iconButton, bool endButton)
    {
        // The order of the children is fixed because Press and Rows address them by index.
        GameObject row = Make(name, parent);
        GameObject icon = Make("Icon", row, typeof(Image));
        if (iconButton)
            icon.AddComponent<Button>();
        Make("Name", row, typeof(Text));
        Make("Count", row, typeof(Text));
        if (endButton)
            Make("Button", row, typeof(Button));
        return row;
    }

    StealableItem Loot(string name, Vector3 position, int key, bool isShowable = false)
    {
        // Items hang under the house, which sits at the origin, so local and world positions
        // match.
        GameObject go = Make(name, house.gameObject, position, typeof(StealableItem), typeof(Outline), typeof(Rigidbody));
        Box(go, new Vector3(0.5f, 0.5f, 0.5f), false);
        var item = go.GetComponent<StealableItem>();
        item.key = key;
        // TrimEnd strips every trailing '2', so "Laptop2" and "Laptop" share the name "Laptop". A
        // name such as "A22" would become "A".
        item.ItemName = name.TrimEnd('2');
        // The sprite gets a name only so a row's icon can be told apart in output.
        item.itemIcon = new Sprite { name = item.ItemName + "Icon" };
        item.isShowable = isShowable;
        // Keys used here are 0, 1 and 2, as many as itemSpecs has entries. Both laptops and both
        // jewellery boxes share a key.
        item.scale = item.carScale = Vector3.one;
        item.carPosition = new Vector3(0, 0.5f, 0);
        return item;
    }

    void Build()
    {
        root = Make("Level", null);
        // The root is made inactive before anything else so no script below wakes while it is
        // being wired.
        root.SetActive(false);

        // The three managers share one object under an extra Managers parent, and their references
        // to one another are set by hand just below.
        GameObject managers = Make("GameManager", Make("Managers", root), typeof(ReferanceManager), typeof(StealManager), typeof(LevelManager));
        referanceManager = managers.GetComponent<ReferanceManager>();
        stealManager = managers.GetComponent<StealManager>();
        levelManager = managers.GetComponent<LevelManager>();
        var r = referanceManager;
        r.stealManager = stealManager;
        r.levelManager = levelManager;
        stealManager.referanceManager = r;
        // price, weight
        stealManager.itemSpecs = new[] { new Vector2(300, 2), new Vector2(500, 1), new Vector2(800, 3) };

        // The player starts at z -40, outside both the house and the car's zones.
        player = Make("FPSPlayer", root, new Vector3(0, 0, -40), typeof(FPSPlayer), typeof(Rigidbody));
        player.tag = "Player";
        Box(player, new Vector3(1, 2, 1), false);
        fpsPlayer = player.GetComponent<FPSPlayer>();
        r.FPSplayer = player;
        // One unit ahead of the player.
        Make("DropPoint", player, new Vector3(0, 0, 1));
        GameObject npcDetection = Make("NPCDetection", player);
        npcDetection.tag = "NPCDetection";
        // NPCDetection has no Rigidbody, so Engine's Body climbs to the player. Its trigger
        // messages reach both this child's scripts and the FPSPlayer object's.
        Box(npcDetection, new Vector3(4, 2, 4), true);
        r.playerArms = Make("Arms", player);
        r.showableItemHand = Make("HandWithItem", player);
        r.showableItemHand.SetActive(false);
        r.parentOfShowableItem = Make("ItemHolder", player, new Vector3(0.3f, 0, 0.5f));
        r.playerWeapon = Make("Weapons", player, typeof(PlayerWeapons));

        GameObject canvas = Make("Canvas", root, typeof(Canvas));
        r.mainCanvas = canvas;
        r.playerControles = playerControles = Make("PlayerControles", canvas);
        r.crossHair = Make("CrossHair", canvas, typeof(Image));
        r.minimapParent = Make("MinimapParent", canvas);
        r.mniMap = Make("MiniMap", r.minimapParent);
        r.moneyText = Make("MoneyText", canvas, typeof(Text));
        r.moneyText.GetComponent<Text>().text = "0";
        r.inventoryButton = Make("InventoryButton", canvas);
        // A y scale of 0 is the empty bag, which the example's Fill prints as 0.00.
        Make("Fill", r.inventoryButton, typeof(Image)).transform.localScale = new Vector3(1, 0, 1);
        r.inventoryPanel = inventoryPanel = Make("InventoryPanel", canvas);
        r.inventoryButtonParent = inventoryRows = Make("Rows", inventoryPanel);
        r.InfoPanel = Make("InfoPanel", canvas);
        Make("Name", r.InfoPanel, typeof(Text));
        Make("Count", r.InfoPanel, typeof(Text));
        Make("Price", r.InfoPanel, typeof(Text));
        r.dropShownItemBtn = Make("DropShownItemBtn", canvas, typeof(Button));
        r.StoragePannel = storagePannel = Make("StoragePannel", canvas);
        r.StoragebagbtnParent = storageBagRows = Make("BagRows", storagePannel);
        r.StorageBoxbtnParent = storageBoxRows = Make("BoxRows", storagePannel);
        r.storageBagFill = Make("BagFill", storagePannel, typeof(Image));
        r.storageBoxFill = Make("BoxFill", storagePannel, typeof(Image));
        r.InstructionPannel = instructionPannel = Make("InstructionPannel", canvas);
        foreach (string message in Instructions)
            Make("Instruction", instructionPannel, typeof(Text)).GetComponent<Text>().text = message;
        r.gameOverPannel = gameOverPannel = Make("GameOverPannel", canvas);
        r.progressPanel = progressPanel = Make("ProgressPanel", canvas);
        r.progressContent = progressContent = Make("Content", progressPanel, typeof(GridLayoutGroup));
        // With the layout group disabled, nothing arranges the progress rows. The positions the
        // example prints are whatever the scripts set.
        progressContent.GetComponent<GridLayoutGroup>().enabled = false;
        r.progressBarFill = progressBarFill = Make("BarFill", progressPanel, typeof(Image));
        // These are hidden after their children are built, so they stay inactive when the root
        // turns on, with their children waiting inside.
        foreach (GameObject hidden in new[] { inventoryPanel, r.InfoPanel, r.dropShownItemBtn, storagePannel, instructionPannel, gameOverPannel, progressPanel })
            hidden.SetActive(false);

        GameObject prefabs = Make("Prefabs", root);
        // Prefab rows sit under an inactive parent, so they never wake and never count as shown.
        // The rows themselves stay active, so their copies come out active.
        prefabs.SetActive(false);
        r.inventoryButtonLayout = Row("InventoryRow", prefabs, true, true);
        r.StorageBtnLayout = Row("StorageRow", prefabs, false, true);
        r.progressItemLayout = Row("ProgressRow", prefabs, false, false);

        // This camera is built disabled, with the parent for shown items 3 units in front of it.
        r.infoPanelCamera = Make("InfoCamera", root, typeof(Camera));
        r.infoPanelCamera.GetComponent<Camera>().enabled = false;
        r.InfoObjectParent = Make("InfoObjectParent", r.infoPanelCamera, new Vector3(0, 0, 3));

        house = Make("House", root, typeof(PlayerInHouse)).GetComponent<PlayerInHouse>();
        // The house trigger is 20 wide and deep at the origin. A player 1 wide overlaps it while
        // within 10.5 of the centre on x and z.
        Box(house.gameObject, new Vector3(20, 4, 20), true);
        house.policeCarPos = new Vector3(15, 0, -15);
        cash = Loot("Cash", new Vector3(-6, 0, 6), 0);
        // Cash shares key 0 with the laptops but carries its own price of 2500.
        cash.isCash = true;
        cash.price = 2500;
        laptop = Loot("Laptop", new Vector3(-4, 0, 4), 0);
        laptop2 = Loot("Laptop2", new Vector3(-4, 0, 2), 0);
        jewellery = Loot("Jewellery", new Vector3(-2, 0, 6), 1);
        jewellery2 = Loot("Jewellery2", new Vector3(-2, 0, 8), 1);
        // The TV is the only item built as showable.
        tv = Loot("TV", new Vector3(4, 0, 6), 2, true);

        GameObject residentObject = Make("Resident", root, new Vector3(0, 0, -14), typeof(Charactor), typeof(Animator));
        resident = residentObject.GetComponent<Charactor>();
        // The resident's detection child has its own Rigidbody. So Body stops at this child, and
        // trigger messages go to PlayerDetection, not to Charactor on the parent.
        GameObject detection = Make("Detection", residentObject, typeof(PlayerDetection), typeof(Rigidbody));
        Box(detection, new Vector3(4, 4, 4), true);
        residentDetection = detection.GetComponent<PlayerDetection>();

        playerCarObject = Make("PlayerCar", root, new Vector3(0, 0, -30));
        playerCarObject.tag = "PlayerCar";
        Box(playerCarObject, new Vector3(3, 2, 5), true);
        // A local z of -3 under the car at z -30 puts the trunk at world z -33.
        r.CarDikiTrunkForPaceItem = trunk = Make("Trunk", playerCarObject, new Vector3(0, 0, -3), typeof(PlaceItemInCar));
        Box(trunk, new Vector3(2, 2, 1), true, false);
        finish = Make("CatchZone", playerCarObject);
        finish.tag = "Finish";
        // CatchZone covers 6 by 8 around the car, wider than the car's own 3 by 5 box, so it is
        // entered first when approaching.
        Box(finish, new Vector3(6, 2, 8), true);

        GameObject car = Make("PoliceCar", root, new Vector3(40, 0, -40), typeof(PoliceCar), typeof(NavMeshAgent), typeof(AudioSource), typeof(Animator), typeof(Rigidbody));
        Box(car, new Vector3(2, 2, 4), false);
        // The agent speed is set here because the police car moves only through its NavMeshAgent.
        car.GetComponent<NavMeshAgent>().speed = 10f;
        r.PoliceCar = car;
        policeCar = car.GetComponent<PoliceCar>();
        // HomePoint sits on the car's starting spot, (40,0,-40).
        policeCar.HomePoint = Make("PoliceHome", root, new Vector3(40, 0, -40));
        policeCar.carWonderPointParent = Make("WonderPoints", root);
        // The four wander points are the corners of a 40 by 40 square around the house.
        foreach (Vector3 point in new[] { new Vector3(20, 0, 20), new Vector3(-20, 0, 20), new Vector3(-20, 0, -20), new Vector3(20, 0, -20) })
            Make("WonderPoint", policeCar.carWonderPointParent, point);
        // The police destination, z -25, lies between the house edge at -10 and the thief's car at
        // -30.
        r.policeCarDestination = Make("PoliceCarDestination", root, new Vector3(0, 0, -25));

        r.policeMan = officer = Make("PoliceMan", root, new Vector3(16, 0, -16), typeof(PoliceMan), typeof(NavMeshAgent), typeof(Animator), typeof(Rigidbody));
        policeMan = officer.GetComponent<PoliceMan>();
        policeMan.lookUpPos = new Vector3(6, 0, -6);
        policeMan.ChaseingSpeed = 4f;
        // ArrestTrigger has no Rigidbody, so Body climbs to the officer. Once something enables
        // the box, its messages reach the PoliceMan scripts on the officer too.
        Box(Make("ArrestTrigger", officer), new Vector3(1.5f, 2, 1.5f), true, false);
        GameObject range = Make("Detection", officer, typeof(PlayerDetection), typeof(Rigidbody));
        // The officer's detection child has its own Rigidbody, so its messages stay on
        // PlayerDetection.
        Box(range, new Vector3(10, 4, 10), true);
        officerDetection = range.GetComponent<PlayerDetection>();
        r.Spine2 = Make("Spine2", officer, new Vector3(0, 1.4f, 0));
        // The officer stays inactive, with nothing awake, until a script turns it on.
        officer.SetActive(false);

        r.TheifForPoliceMan = thiefArrested = Make("ThiefArrested", root, typeof(Animator));
        r.TheifForCarHit = thiefKnockedDown = Make("ThiefKnockedDown", root, typeof(Animator));
        r.camCarHit = Make("CarHitCamera", root, typeof(Camera)).GetComponent<Camera>();
        carHitCamera = r.camCarHit.gameObject;
        // These cutscene figures and the car-hit camera start hidden, after being wired into
        // ReferanceManager.
        foreach (GameObject hidden in new[] { thiefArrested, thiefKnockedDown, carHitCamera })
            hidden.SetActive(false);
        r.policeFeezeSound = Make("PoliceFreezeSound", root, typeof(AudioSource)).GetComponent<AudioSource>();
        GameObject cam = Make("PoliceManCamera", root, typeof(Camera), typeof(policemanCam));
        r.camForPoliceMna = cam.GetComponent<Camera>();
        arrestCam = cam.GetComponent<policemanCam>();
        // The arrest camera is given the officer and the arrested-thief figure, plus a 3-up,
        // 6-back offset and zoom limits of 20 and 60.
        arrestCam.PoliceMan = officer;
        arrestCam.Theif = thiefArrested;
        arrestCam.posOffset = new Vector3(0, 3, -6);
        arrestCam.maxZoomIn = 20f;
        arrestCam.maxZoomOut = 60f;
    }
}
