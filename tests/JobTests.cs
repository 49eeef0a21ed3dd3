using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static: tests run one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, driven as a player would through the example's scene.</summary>
public class JobTests
{
    /// <summary>
    /// Spots the tests walk to: the house test shows InHouse sets isplayerInHouse and AtCar clears
    /// it, the storage tests need AtCar for the storage panel to open, and AtResident is within the
    /// resident's attack range.
    /// </summary>
    internal static readonly Vector3 InHouse = new Vector3(-8, 0, 8), AtCar = new Vector3(0, 0, -27), AtResident = new Vector3(0, 0, -14);

    /// <summary>
    /// The condition is checked before each frame and once more at the end, so a condition that
    /// turns true on the last frame still passes. t counts simulated time in steps of
    /// Engine.deltaTime, so maxSeconds bounds the number of frames, not wall time.
    /// </summary>
    internal static void RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && !condition(); t += Engine.deltaTime)
            Engine.Frame();
        Assert.True(condition(), "not reached in " + maxSeconds + " s");
    }

    /// <summary>
    /// The inventory button's first child is the bag fill bar. The tests read its localScale.y as
    /// the fill and its Image color as the bar colour.
    /// </summary>
    internal static GameObject BagFill(Scene s) => s.referanceManager.inventoryButton.transform.GetChild(0).gameObject;

    /// <summary>
    /// The player's first child marks the drop point; dropped items are expected at its world
    /// position.
    /// </summary>
    internal static Vector3 DropPoint(Scene s) => s.player.transform.GetChild(0).position;

    /// <summary>
    /// FindObjectsOfType skips inactive objects, and picked-up laptops are deactivated, so this
    /// finds only a laptop that is in the level. Assert.Single fails if there are none or more than
    /// one.
    /// </summary>
    internal static StealableItem LyingLaptop() => Assert.Single(UnityEngine.Object.FindObjectsOfType<StealableItem>(), i => i.ItemName == "Laptop");

    [Fact]
    public void PickUpLoot_CashAddsMoney_ItemsFillTheBag_ShowableGoesToTheHand()
    {
        Scene s = Scene.Load();
        s.Walk(new Vector3(-5, 0, 5));
        s.cash.PickUpItem();
        s.laptop.PickUpItem();
        s.tv.PickUpItem();
        Engine.Frame();

        Assert.Equal("2500", s.referanceManager.moneyText.GetComponent<Text>().text);
        Assert.Equal(2500, PlayerPrefs.GetInt("money"));
        // A destroyed object compares equal to null under the stub's Object equality, so this
        // checks that the cash was destroyed.
        Assert.True(s.cash == null);
        // Only the laptop adds bag weight (2); the TV goes to the hand instead. Per the next
        // assertions, that weight gives a bag fill of 0.4 and a half-transparent green bar.
        Assert.Equal(2, s.stealManager.currentBagWeight);
        Assert.False(s.laptop.gameObject.activeSelf);
        Assert.Equal(0.4f, BagFill(s).transform.localScale.y, 3);
        Assert.Equal(new Color(0, 1, 0, 0.5f), BagFill(s).GetComponent<Image>().color);
        Assert.Same(s.referanceManager.parentOfShowableItem.transform, s.tv.transform.parent);
        Assert.False(s.stealManager.isShownItemPlaceEmpty);
        Assert.True(s.referanceManager.showableItemHand.activeSelf);
        Assert.Equal(Scene.Instructions[8], s.Instruction());
    }

    [Fact]
    public void Inventory_ListsBagEntriesAndPauses_AnEmptyBagClosesIt()
    {
        Scene s = Scene.Load();
        s.laptop.PickUpItem();
        s.laptop2.PickUpItem();
        s.jewellery.PickUpItem();
        s.stealManager.onInventoryBtnClick();

        Assert.True(s.inventoryPanel.activeSelf);
        Assert.True(s.levelManager.isPaused);
        Assert.False(s.playerControles.activeSelf);
        Assert.Equal("[Laptop x2, Jewellery x1]", s.Rows(s.inventoryRows));
        Assert.Same(s.jewellery.itemIcon, s.inventoryRows.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite);

        // Trace: the list starts as [Laptop x2, Jewellery x1]. Row 1 takes the jewellery out, then
        // row 0 twice takes both laptops. The list ends empty, which closes the panel and
        // unpauses.
        foreach (int row in new[] { 1, 0, 0 })
        {
            s.Press(s.inventoryRows, row, 3);
            Engine.Frame();
        }
        Assert.Equal("[]", s.Rows(s.inventoryRows));
        Assert.False(s.inventoryPanel.activeSelf);
        Assert.False(s.levelManager.isPaused);
        Assert.True(s.playerControles.activeSelf);
    }

    [Fact]
    public void ItemInfo_ShowsASpinningCopy_BackRestoresTheCanvas()
    {
        Scene s = Scene.Load();
        s.laptop.PickUpItem();
        s.stealManager.onInventoryBtnClick();
        // Row 0 with 0 opens the info panel for the laptop. Its first three texts are expected to
        // be Laptop, 1 and 300.
        s.Press(s.inventoryRows, 0, 0);
        Transform info = s.referanceManager.InfoPanel.transform, copies = s.referanceManager.InfoObjectParent.transform;

        Assert.True(info.gameObject.activeSelf);
        Assert.Equal(new[] { "Laptop", "1", "300" }, new[] { 0, 1, 2 }.Select(i => info.GetChild(i).GetComponent<Text>().text));
        Assert.Equal(RenderMode.ScreenSpaceCamera, s.referanceManager.mainCanvas.GetComponent<Canvas>().renderMode);
        Assert.True(copies.GetChild(0).gameObject.activeSelf);
        Quaternion before = copies.localRotation;
        // The copy's parent is expected to turn over 0.2 s, so its w component changes from the
        // value taken before.
        Engine.Run(0.2f);
        Assert.NotEqual(before.w, copies.localRotation.w);

        // Back is expected to return the canvas to overlay, turn off the info camera and, by the
        // next frame, leave no copies under the parent.
        s.stealManager.onBackBtnClick();
        Engine.Frame();
        Assert.False(info.gameObject.activeSelf);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, s.referanceManager.mainCanvas.GetComponent<Canvas>().renderMode);
        Assert.False(s.referanceManager.infoPanelCamera.GetComponent<Camera>().enabled);
        Assert.Equal(0, copies.childCount);
        Assert.Equal("[Laptop x1]", s.Rows(s.inventoryRows));
    }

    [Fact]
    public void DropFromBag_DropsACloneWhileCopiesRemain_AShowableFreesTheHand()
    {
        Scene s = Scene.Load();
        s.Walk(new Vector3(-5, 0, 5));
        s.laptop.PickUpItem();
        s.laptop2.PickUpItem();
        s.tv.PickUpItem();
        // With two laptops in the bag, dropping one leaves a clone at the drop point. The original
        // stays inactive, the weight falls from 4 to 2, and the list shows one laptop.
        s.stealManager.DropStoleItem(0);
        Engine.Frame();

        StealableItem clone = LyingLaptop();
        Assert.NotSame(s.laptop, clone);
        Assert.Equal(DropPoint(s).ToString(), clone.transform.position.ToString());
        Assert.Equal(2, s.stealManager.currentBagWeight);
        Assert.Equal("[Laptop x1, TV x1]", s.Rows(s.inventoryRows));

        // The 2 here drops the held TV. It goes back under the scene root, active, with the hand
        // empty and the trunk collider off. The bag weight stays 2 because the TV never added to
        // it.
        s.stealManager.DropStoleItem(2);
        Assert.True(s.tv.gameObject.activeSelf);
        Assert.Same(s.root.transform, s.tv.transform.parent);
        Assert.True(s.stealManager.isShownItemPlaceEmpty);
        Assert.False(s.referanceManager.showableItemHand.activeSelf);
        Assert.False(s.trunk.GetComponent<BoxCollider>().enabled);
        Assert.Equal(2, s.stealManager.currentBagWeight);
    }

    [Fact]
    public void DropHeldItem_PutsItBackInTheLevelAndFreesTheHand()
    {
        Scene s = Scene.Load();
        s.Walk(new Vector3(4, 0, 5));
        s.tv.PickUpItem();
        // A held item is dropped at the drop point, the arms come back and the drop button hides.
        s.stealManager.DropItemWithCrowbarbtn();

        Assert.True(s.tv.gameObject.activeSelf);
        Assert.Same(s.root.transform, s.tv.transform.parent);
        Assert.Equal(DropPoint(s).ToString(), s.tv.transform.position.ToString());
        Assert.True(s.stealManager.isShownItemPlaceEmpty);
        Assert.True(s.referanceManager.playerArms.activeSelf);
        Assert.False(s.referanceManager.dropShownItemBtn.activeSelf);
        Assert.False(s.trunk.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void Trunk_TakesTheHeldItem_AndTheSummaryListsBoxAndTrunk()
    {
        Scene s = Scene.Load();
        s.Walk(new Vector3(-5, 0, 5));
        s.cash.PickUpItem();
        s.laptop.PickUpItem();
        s.tv.PickUpItem();
        s.Walk(AtCar);
        s.stealManager.StorageBtnClick();
        Engine.Frame();
        // Moves one laptop into the car box before the held TV goes into the trunk. The summary
        // after 2 s therefore lists the box laptop and the trunk TV as two entries at the expected
        // row positions.
        s.Press(s.storageBagRows, 0, 3);
        s.stealManager.OnStorageBackBtnclick();
        s.trunk.GetComponent<PlaceItemInCar>().PickUpItem();

        Assert.Same(s.trunk.transform, s.tv.transform.parent);
        // The trunk places the TV at the item's own carPosition, in the trunk's local space.
        Assert.Equal(s.tv.carPosition.ToString(), s.tv.transform.localPosition.ToString());
        Assert.True(s.progressPanel.activeSelf);
        Engine.Run(2f);
        Assert.Equal("[Laptop x1, TV x1]", s.Rows(s.progressContent));
        Assert.Equal("(-474.00, -129.00, 0.00)", s.progressContent.transform.GetChild(0).localPosition.ToString());
        Assert.Equal("(500.00, -129.00, 0.00)", s.progressContent.transform.GetChild(1).localPosition.ToString());
        Assert.Equal(0.25f, s.progressBarFill.transform.localScale.x, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("isShownProgress"));
    }

    [Fact]
    public void CarStorage_MovesSingleCopiesBetweenBagAndBox_ShowableStays()
    {
        Scene s = Scene.Load();
        // The player starts away from the car, so this first press neither opens the panel nor
        // pauses.
        s.stealManager.StorageBtnClick();
        Assert.False(s.levelManager.isPaused);
        s.laptop.PickUpItem();
        s.laptop2.PickUpItem();
        s.tv.PickUpItem();
        s.Walk(AtCar);
        s.stealManager.StorageBtnClick();
        Engine.Frame();
        Assert.True(s.storagePannel.activeSelf);
        Assert.Equal("[Laptop x2]", s.Rows(s.storageBagRows));

        s.Press(s.storageBagRows, 0, 3);
        Engine.Frame();
        Assert.Equal("[Laptop x1]", s.Rows(s.storageBagRows));
        Assert.Equal("[Laptop x1]", s.Rows(s.storageBoxRows));
        // One laptop (weight 2) moved from a bag of 4 gives 2 and 2. The expected fills are 0.4
        // for the bag and 2/30 for the box.
        Assert.Equal((2, 2), (s.stealManager.currentBagWeight, s.stealManager.currentBoxWeight));
        Assert.Equal(0.4f, s.referanceManager.storageBagFill.transform.localScale.y, 3);
        Assert.Equal(2f / 30, s.referanceManager.storageBoxFill.transform.localScale.y, 3);

        s.Press(s.storageBoxRows, 0, 3);
        Engine.Frame();
        Assert.Equal("[Laptop x2]", s.Rows(s.storageBagRows));
        Assert.Equal("[]", s.Rows(s.storageBoxRows));
        Assert.Equal((4, 0), (s.stealManager.currentBagWeight, s.stealManager.currentBoxWeight));
        s.stealManager.OnStorageBackBtnclick();
        Assert.False(s.storagePannel.activeSelf);
        Assert.False(s.levelManager.isPaused);
        // The held TV never enters the storage lists and is still held after the panel closes.
        Assert.False(s.stealManager.isShownItemPlaceEmpty);
    }

    [Fact]
    public void House_SetsTheInHouseFlag_AndMovesThePoliceDestination()
    {
        Scene s = Scene.Load();
        s.Walk(InHouse);
        Assert.True(s.levelManager.isplayerInHouse);
        Assert.Equal(s.house.policeCarPos.ToString(), s.referanceManager.policeCarDestination.transform.position.ToString());
        s.Walk(AtCar);
        Assert.False(s.levelManager.isplayerInHouse);
        // Leaving the house clears the flag but leaves the police destination at the house.
        Assert.Equal(s.house.policeCarPos.ToString(), s.referanceManager.policeCarDestination.transform.position.ToString());
    }

    [Fact]
    public void PoliceCar_ReleasesTheOfficer_ThenKnocksTheThiefDownOutside()
    {
        Scene s = Scene.Load();
        s.Walk(InHouse);
        s.policeCar.FollowPlayer();
        Assert.Equal(Scene.Instructions[3], s.Instruction());
        Assert.True(s.policeCar.GetComponent<AudioSource>().isPlaying);
        // Waits up to 6 s for the officer to get out. By then the car should be within 10 units of
        // the house's police car spot.
        RunUntil(() => s.officer.activeSelf, 6);
        Assert.True(Vector3.Distance(s.policeCar.transform.position, s.house.policeCarPos) <= 10);

        s.Walk(new Vector3(30, 0, -10));
        RunUntil(() => !s.playerControles.activeSelf, 6);
        Assert.True(s.thiefKnockedDown.activeSelf);
        Assert.True(s.carHitCamera.activeSelf);
        // The hit lands between 3.9 s and 4.1 s of simulated time after the knockdown is first
        // seen, taking hit points from 100 to 0.
        Engine.Run(3.9f);
        Assert.Equal(100f, s.fpsPlayer.hitPoints);
        Engine.Run(0.2f);
        Assert.Equal(0f, s.fpsPlayer.hitPoints);
        Assert.Equal(0.1f, s.thiefKnockedDown.GetComponent<Animator>().speed);
        Assert.False(s.policeCar.GetComponent<NavMeshAgent>().enabled);
    }

    [Fact]
    public void PoliceMan_WalksToLookUp_ChasesInRange_AndArrestsOnTouch()
    {
        Scene s = Scene.Load();
        s.Walk(InHouse);
        s.policeCar.FollowPlayer();
        RunUntil(() => s.officer.activeSelf, 6);
        Assert.Equal(Scene.Instructions[4], s.Instruction());
        // The officer is expected to go idle within 4 units of lookUpPos within 10 s. Walking
        // close then switches it straight to chasing, and touching the player arrests.
        RunUntil(() => s.policeMan.currentState == CharactorStates.Idel, 10);
        Assert.True(Vector3.Distance(s.officer.transform.position, s.policeMan.lookUpPos) <= 4);

        s.Walk(new Vector3(2, 0, -2));
        Assert.Equal(CharactorStates.Chaseing, s.policeMan.currentState);
        RunUntil(() => s.policeMan.currentState == CharactorStates.Attacking, 5);
        Assert.True(s.thiefArrested.activeSelf);
        Assert.Equal(s.player.transform.position.ToString(), s.thiefArrested.transform.position.ToString());
        Assert.True(s.referanceManager.policeFeezeSound.isPlaying);
        Assert.False(s.playerControles.activeSelf);
        Assert.False(s.gameOverPannel.activeSelf);
        // The game over panel waits: it is still hidden at the arrest and shown 2.5 s later.
        Engine.Run(2.5f);
        Assert.True(s.gameOverPannel.activeSelf);
    }

    [Fact]
    public void ArrestCamera_FramesOfficerAndThief_WithTheFieldOfViewClamped()
    {
        Scene s = Scene.Load();
        s.officer.transform.position = new Vector3(0, 0, 0);
        s.thiefArrested.transform.position = new Vector3(2, 0, 0);
        Engine.Frame();
        // Officer at x 0 and thief at x 2 put the camera over their midpoint x 1, at height 3 and
        // 6 back. Two units apart give a field of view of 20.
        Assert.Equal("(1.00, 3.00, -6.00)", s.arrestCam.transform.position.ToString());
        Assert.Equal(20f, s.referanceManager.camForPoliceMna.fieldOfView);

        s.thiefArrested.transform.position = new Vector3(100, 0, 0);
        Engine.Frame();
        // Thief at x 100 moves the midpoint to 50. The field of view stops at 60, which the test
        // name calls clamped.
        Assert.Equal("(50.00, 3.00, -6.00)", s.arrestCam.transform.position.ToString());
        Assert.Equal(60f, s.referanceManager.camForPoliceMna.fieldOfView);
    }

    [Fact]
    public void Resident_AttacksInRange_StrikesOnTheAnimationEvent_CalmsWhenLeft()
    {
        Scene s = Scene.Load();
        s.Walk(AtResident);
        Assert.Equal(CharactorStates.Attacking, s.resident.currentState);
        Assert.True(s.resident.GetComponent<Animator>().GetBool("isAttack"));
        // Attack is called by hand as the animation event would call it. In range it takes 10 hit
        // points, from 100 to 90.
        s.residentDetection.Attack();
        Assert.Equal(90f, s.fpsPlayer.hitPoints);

        s.Walk(AtCar);
        Assert.Equal(CharactorStates.Idel, s.resident.currentState);
        Assert.False(s.resident.GetComponent<Animator>().GetBool("isAttack"));
        // After the player leaves, the resident is idle and the same call takes nothing.
        s.residentDetection.Attack();
        Assert.Equal(90f, s.fpsPlayer.hitPoints);
    }

    [Fact]
    public void Pause_SetsTheFlag_AndTurnsThePoliceCarAgentOffAndOn()
    {
        Scene s = Scene.Load();
        // Pausing turns off the police car's NavMeshAgent component, and unpausing turns it back
        // on.
        s.levelManager.CallTogglePause(true);
        Assert.True(s.levelManager.isPaused);
        Assert.False(s.policeCar.GetComponent<NavMeshAgent>().enabled);
        s.levelManager.CallTogglePause(false);
        Assert.False(s.levelManager.isPaused);
        Assert.True(s.policeCar.GetComponent<NavMeshAgent>().enabled);
    }
}
