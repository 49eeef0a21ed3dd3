/*
 * Plays one scripted round from the host's side and prints what each step leaves on screen. Main
 * loads the scene once into the static field. It then alternates host actions (teleporting the
 * player with Walk, calling pick-ups and button handlers, pressing list rows through Scene.Press)
 * with Engine.Frame or Engine.Run, so that triggers, Update, coroutines, Invoke calls and deferred
 * Destroy calls catch up before Step prints. The steps must run in this order, because each relies
 * on what the earlier ones left, such as items in the bag before the storage is opened.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays one round as a player would, doing the host's part: it moves the player, presses the
/// buttons that the scripts' handlers serve, runs frames, and prints what the scene then shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set once at the top of Main. Money, Bag and Fill read through it, so none of them may run
    /// before Scene.Load has returned.
    /// </summary>
    static Scene scene;

    public static void Main()
    {
        // Scene.Load resets the engine clock and PlayerPrefs first, so the saved money read below
        // starts from zero and not from an earlier run in the same process.
        scene = Scene.Load();
        ReferanceManager r = scene.referanceManager;
        Step("Scene loaded", $"money {Money()}, bag {Bag()}, police car at {r.PoliceCar.transform.position}");

        // (-5,0,5) lies inside the house's trigger box around the origin. Walk's half second of
        // frames lets that trigger answer before the state is printed.
        scene.Walk(new Vector3(-5, 0, 5));
        Step("The thief walks into the house", $"in house {scene.levelManager.isplayerInHouse}, police destination {r.policeCarDestination.transform.position}");

        scene.cash.PickUpItem();
        // A Destroy only takes effect at the end of a frame in this engine, so one frame is run
        // before asking, through the Object bool conversion, whether the cash object still exists.
        Engine.Frame();
        Step("Picks up the cash", $"money {Money()}, saved money {PlayerPrefs.GetInt("money")}, cash still there {(bool)scene.cash}");

        // No frame runs between these pick-ups or before the printout, so only what the handlers
        // do at once shows here.
        foreach (StealableItem item in new[] { scene.laptop, scene.laptop2, scene.jewellery })
            item.PickUpItem();
        Step("Picks up two laptops and a jewellery box", $"bag {Bag()}, instruction \"{scene.Instruction()}\"");

        scene.jewellery2.PickUpItem();
        Step("Tries one more jewellery box", $"bag {Bag()}, instruction \"{scene.Instruction()}\", box still lying there {scene.jewellery2.gameObject.activeSelf}");

        r.stealManager.onInventoryBtnClick();
        Step("Opens the inventory", $"panel open {scene.inventoryPanel.activeSelf}, paused {scene.levelManager.isPaused}, rows {scene.Rows(scene.inventoryRows)}");

        // Child 0 of a row is its icon, and only inventory rows give the icon a Button (see
        // Scene.Row). Child 3 is the end button used further down.
        scene.Press(scene.inventoryRows, 0, 0);
        // 0.5 s is 25 frames at the 0.02 s step, enough for anything the info view starts over
        // time to advance. The panel's children 0 to 2 are the Name, Count and Price texts.
        Engine.Run(0.5f);
        Step("Views the laptop", $"info {string.Join(" / ", Enumerable.Range(0, 3).Select(i => r.InfoPanel.transform.GetChild(i).GetComponent<Text>().text))}, " +
            $"canvas {r.mainCanvas.GetComponent<Canvas>().renderMode}, spinning copy {r.InfoObjectParent.transform.GetChild(0).name}");

        r.stealManager.onBackBtnClick();
        Engine.Frame();
        Step("Goes back", $"info panel {r.InfoPanel.activeSelf}, canvas {r.mainCanvas.GetComponent<Canvas>().renderMode}, copies left {r.InfoObjectParent.transform.childCount}");

        scene.Press(scene.inventoryRows, 0, 3);
        Engine.Frame();
        // Single throws unless exactly one StealableItem named Laptop is left in the scene. So
        // this line fails if the drop left none or made a second one.
        Step("Drops one laptop", $"bag {Bag()}, rows {scene.Rows(scene.inventoryRows)}, " +
            $"laptop lying at {UnityEngine.Object.FindObjectsOfType<StealableItem>().Single(i => i.ItemName == "Laptop").transform.position}");

        // At z -27 the player is outside the house box, which ends at z -10, and inside the car's
        // CatchZone: offset 3 is under its reach of (8+1)/2 = 4.5. The car's own box reaches
        // exactly 3, and Engine's strict comparison counts that as no overlap.
        scene.Walk(new Vector3(0, 0, -27));
        r.stealManager.StorageBtnClick();
        Engine.Frame();
        Step("Walks to the car and opens its storage", $"in house {scene.levelManager.isplayerInHouse}, bag rows {scene.Rows(scene.storageBagRows)}, box rows {scene.Rows(scene.storageBoxRows)}");

        // Row 0 is pressed twice with a frame after each, so the second press acts on whatever row
        // the first one left at the top of the bag list.
        scene.Press(scene.storageBagRows, 0, 3);
        Engine.Frame();
        scene.Press(scene.storageBagRows, 0, 3);
        Engine.Frame();
        Step("Moves the laptop and the jewellery box into the box", $"bag rows {scene.Rows(scene.storageBagRows)}, box rows {scene.Rows(scene.storageBoxRows)}, " +
            $"weights {r.stealManager.currentBagWeight}/{r.stealManager.currentBoxWeight}, fill bars {Fill(r.storageBagFill)} / {Fill(r.storageBoxFill)}");

        r.stealManager.OnStorageBackBtnclick();
        Step("Closes the storage", $"panel {scene.storagePannel.activeSelf}, paused {scene.levelManager.isPaused}, bag {Bag()}");

        // (4,0,5) stands one unit from the TV at (4,0,6) inside the house.
        scene.Walk(new Vector3(4, 0, 5));
        scene.tv.PickUpItem();
        Step("Goes back for the TV", $"TV held under {scene.tv.transform.parent.name}, instruction \"{scene.Instruction()}\", bag {Bag()}");

        // (0,0,-34) is one unit behind the trunk at world z -33. The trunk's collider is built
        // disabled and Engine ignores disabled colliders, so its PlaceItemInCar pick-up is called
        // directly here.
        scene.Walk(new Vector3(0, 0, -34));
        scene.trunk.GetComponent<PlaceItemInCar>().PickUpItem();
        // Three seconds are 150 frames, which lets timed steps of the placing and the progress
        // summary play out before its rows and bar are read.
        Engine.Run(3f);
        Step("Puts the TV into the trunk", $"TV in {scene.tv.transform.parent.name}, summary open {scene.progressPanel.activeSelf}, rows {scene.Rows(scene.progressContent)} " +
            $"at {string.Join(" ", Enumerable.Range(0, scene.progressContent.transform.childCount).Select(i => scene.progressContent.transform.GetChild(i).localPosition))}, " +
            $"bar {scene.progressBarFill.transform.localScale.x:0.00}, isShownProgress {PlayerPrefs.GetInt("isShownProgress")}");

        scene.Walk(new Vector3(0, 0, -14));
        // This call stands in for the attack animation's event. Charactor applies its AttackDamage
        // of 10 only while Attacking, so hit points go from 100 to 90 only if the resident has
        // already entered that state.
        scene.residentDetection.Attack();
        Step("Passes the resident, who strikes", $"resident {scene.resident.currentState}, attacking {scene.resident.GetComponent<Animator>().GetBool("isAttack")}, hit points {scene.fpsPlayer.hitPoints}");

        scene.Walk(new Vector3(-8, 0, 8));
        Step("Runs back into the house", $"resident {scene.resident.currentState}, in house {scene.levelManager.isplayerInHouse}");

        scene.policeCar.FollowPlayer();
        Step("The police are called", $"instruction \"{scene.Instruction()}\", siren {r.PoliceCar.GetComponent<AudioSource>().isPlaying}");

        Engine.Run(4f);
        Step("The police car reaches the house", $"car at {r.PoliceCar.transform.position}, officer out {scene.officer.activeSelf}, instruction \"{scene.Instruction()}\"");

        Engine.Run(6f);
        Step("The officer looks around", $"officer {scene.policeMan.currentState} at {scene.officer.transform.position}, car at {r.PoliceCar.transform.position}");

        // If the officer stands near its lookUpPos of (6,0,-6), the offset of 4 on x and z is
        // under the detection reach of (10+1)/2 = 5.5, so the thief is inside that box.
        scene.Walk(new Vector3(2, 0, -2));
        Engine.Run(1f);
        Step("The thief comes too close", $"officer {scene.policeMan.currentState}, thief figure at {scene.thiefArrested.transform.position}, controls {scene.playerControles.activeSelf}");

        Engine.Run(2.5f);
        Step("Arrested", $"game over {scene.gameOverPannel.activeSelf}, arrest camera at {r.camForPoliceMna.transform.position} with field of view {r.camForPoliceMna.fieldOfView:0.0}");
    }

    static void Step(string what, string shows) => Console.WriteLine($"== {what}\n   {shows}");

    static string Money() => scene.referanceManager.moneyText.GetComponent<Text>().text;

    /// <summary>
    /// Gives the bar's y scale and a coarse name for its tint: zero green reads red, else zero red
    /// reads green, else white. For example, (1,0.5,0) prints white.
    /// </summary>
    static string Fill(GameObject fill)
    {
        Color color = fill.GetComponent<Image>().color;
        return $"{fill.transform.localScale.y:0.00} {(color.g == 0 ? "red" : color.r == 0 ? "green" : "white")}";
    }

    /// <summary>
    /// Shows current over maximum bag weight, plus the fill bar that is child 0 of the inventory
    /// button, which Scene builds at y scale 0.
    /// </summary>
    static string Bag() => $"{scene.stealManager.currentBagWeight}/{scene.stealManager.maxBagWeight} (fill {Fill(scene.referanceManager.inventoryButton.transform.GetChild(0).gameObject)})";
}
