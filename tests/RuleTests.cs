/*
 * Runs xUnit tests against a freshly loaded Scene for each case, so no state carries between
 * tests. Each test calls game methods or sets fields directly, then moves time forward with
 * Engine.Frame, Engine.Run or RunUntil (imported from JobTests) before asserting. The tests check
 * bag and storage weights, dropped items, the police and resident state machines, and the police
 * car's route and finish check.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static JobTests;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Bag_TheLimitIsInclusive_AndTheHandHoldsOneShowable()
    {
        Scene s = Scene.Load();
        s.laptop.PickUpItem();
        s.laptop2.PickUpItem();
        s.jewellery.PickUpItem();
        // Two laptops of weight 2 and jewellery of weight 1 give 5, which is still accepted; at
        // that total the fill turns half-transparent red and instruction 4 shows.
        Assert.Equal(5, s.stealManager.currentBagWeight);
        Assert.Equal(new Color(1, 0, 0, 0.5f), BagFill(s).GetComponent<Image>().color);
        Assert.Equal(Scene.Instructions[4], s.Instruction());

        // At 5 the second jewellery is refused, so the weight stays 5, the item stays in the scene
        // and instruction 7 shows.
        s.jewellery2.PickUpItem();
        Assert.Equal(5, s.stealManager.currentBagWeight);
        Assert.True(s.jewellery2.gameObject.activeSelf);
        Assert.Equal(Scene.Instructions[7], s.Instruction());

        s.tv.PickUpItem();
        // The tv already sits in the showable slot, so a second showable item is expected to stay
        // under the house.
        s.jewellery2.isShowable = true;
        s.jewellery2.PickUpItem();
        Assert.Same(s.house.transform, s.jewellery2.transform.parent);
        Assert.Same(s.referanceManager.parentOfShowableItem.transform, s.tv.transform.parent);
    }

    [Fact]
    public void Storage_MovingTheLastCopyRemovesTheEntry_OneOfSeveralKeepsIt()
    {
        Scene s = Scene.Load();
        s.laptop.PickUpItem();
        s.laptop2.PickUpItem();
        s.stealManager.StorageBtnClick();
        Engine.Frame();
        // Pressing control 3 of bag row 0 twice moves both laptop copies into the box, and a frame
        // runs after each press.
        s.Press(s.storageBagRows, 0, 3);
        Engine.Frame();
        s.Press(s.storageBagRows, 0, 3);
        Engine.Frame();
        Assert.Equal("[]", s.Rows(s.storageBagRows));
        Assert.Equal("[Laptop x2]", s.Rows(s.storageBoxRows));
        // Bag 0 and box 4 means each moved laptop carried its weight of 2.
        Assert.Equal((0, 4), (s.stealManager.currentBagWeight, s.stealManager.currentBoxWeight));

        // Moving one copy back leaves an entry in both lists, with weights 2 and 2.
        s.Press(s.storageBoxRows, 0, 3);
        Engine.Frame();
        Assert.Equal("[Laptop x1]", s.Rows(s.storageBagRows));
        Assert.Equal("[Laptop x1]", s.Rows(s.storageBoxRows));
        Assert.Equal((2, 2), (s.stealManager.currentBagWeight, s.stealManager.currentBoxWeight));
    }

    [Fact]
    public void DropFromBag_TheLastCopyDropsTheStoredObjectItself()
    {
        Scene s = Scene.Load();
        // The walk sets where DropPoint expects the item to land.
        s.Walk(new Vector3(-5, 0, 5));
        s.laptop.PickUpItem();
        s.stealManager.DropStoleItem(0);
        Engine.Frame();

        Assert.True(s.laptop.gameObject.activeSelf);
        Assert.Same(s.root.transform, s.laptop.transform.parent);
        // Positions are compared as rounded strings, so tiny float differences don't fail the
        // check.
        Assert.Equal(DropPoint(s).ToString(), s.laptop.transform.position.ToString());
        Assert.Equal(0, s.stealManager.currentBagWeight);
        Assert.False(s.inventoryPanel.activeSelf);
    }

    [Fact]
    public void PoliceMan_KeepsArrestingOnceStarted_AndSightOutlastsRange()
    {
        Scene s = Scene.Load();
        s.officer.SetActive(true);
        s.policeMan.PlayerInRange();
        Assert.Equal(CharactorStates.Chaseing, s.policeMan.currentState);
        // After only a range contact, leaving range drops the officer to LookUp.
        s.policeMan.PlayerOutFromRange();
        Assert.Equal(CharactorStates.LookUp, s.policeMan.currentState);

        // Once the officer has seen the player, the arrest continues after the player leaves
        // range.
        s.policeMan.PlayerInViewRange();
        s.policeMan.PlayerInRange();
        Assert.Equal(CharactorStates.Attacking, s.policeMan.currentState);
        s.policeMan.PlayerOutFromRange();
        Assert.Equal(CharactorStates.Attacking, s.policeMan.currentState);
    }

    [Fact]
    public void PoliceMan_DropsTheChaseWhenThePlayerLeavesTheHouse()
    {
        Scene s = Scene.Load();
        s.Walk(InHouse);
        s.officer.SetActive(true);
        BoxCollider arrest = s.officer.transform.GetChild(0).GetComponent<BoxCollider>();
        // The arrest collider is switched on by hand so the test can show that leaving the house
        // switches it off.
        arrest.enabled = true;
        s.policeMan.PlayerInRange();
        Engine.Frame();
        Assert.Equal(CharactorStates.Chaseing, s.policeMan.currentState);

        s.Walk(AtCar);
        Assert.Equal(CharactorStates.Idel, s.policeMan.currentState);
        Assert.False(arrest.enabled);
    }

    [Fact]
    public void PoliceMan_StandsStillWhilePaused()
    {
        Scene s = Scene.Load();
        s.Walk(InHouse);
        // Pausing before the officer appears means 6 seconds pass with no movement and the state
        // stays LookUp.
        s.levelManager.CallTogglePause(true);
        s.officer.SetActive(true);
        Vector3 start = s.officer.transform.position;
        Engine.Run(6f);
        Assert.Equal(start.ToString(), s.officer.transform.position.ToString());
        Assert.Equal(CharactorStates.LookUp, s.policeMan.currentState);

        s.levelManager.CallTogglePause(false);
        RunUntil(() => s.policeMan.currentState == CharactorStates.Idel, 10);
    }

    [Fact]
    public void Resident_CalmsThreeSecondsAfterContactStopsWithoutAnExit()
    {
        Scene s = Scene.Load();
        s.Walk(AtResident);
        // Hiding the player ends contact without an exit event, so the calm timer must end the
        // attack: still Attacking at 2.5 s and Idel by 3.5 s.
        s.player.SetActive(false);
        Engine.Run(2.5f);
        Assert.Equal(CharactorStates.Attacking, s.resident.currentState);
        Engine.Run(1f);
        Assert.Equal(CharactorStates.Idel, s.resident.currentState);
        Assert.False(s.resident.isPlayerStay);
    }

    [Fact]
    public void PoliceCar_WandersItsWaypointsInOrderWhileThePlayerIsInTheHouse()
    {
        Scene s = Scene.Load();
        s.Walk(InHouse);
        s.policeCar.FollowPlayer();
        RunUntil(() => s.officer.activeSelf, 6);
        Transform points = s.policeCar.carWonderPointParent.transform;
        for (int i = 0; i < points.childCount; i++)
            RunUntil(() => Vector3.Distance(s.policeCar.transform.position, points.GetChild(i).position) <= 4, 10);
        Assert.True(s.levelManager.isplayerInHouse);
        Assert.True(s.playerControles.activeSelf);
    }

    [Fact]
    public void PoliceCar_EndsTheGameAtFinishOnlyWhileThePlayerIsInTheCar_ThenDrivesHomeAndStops()
    {
        Scene s = Scene.Load();
        // The finish point is reached while the player is not in the car, so no game over.
        s.policeCar.transform.position = new Vector3(2, 0, -28);
        Engine.Frame();
        Assert.False(s.gameOverPannel.activeSelf);

        // The car leaves the point for a frame so the second arrival is a separate event.
        s.policeCar.transform.position = new Vector3(40, 0, -40);
        Engine.Frame();
        s.levelManager.isPlayerInCar = true;
        s.policeCar.transform.position = new Vector3(2, 0, -28);
        Engine.Frame();
        Assert.True(s.gameOverPannel.activeSelf);

        s.policeCar.FollowPlayer();
        // Stopping at once silences the siren, and the agent stops within 4 units of HomePoint.
        s.policeCar.StopFollowPlayer();
        Assert.False(s.policeCar.GetComponent<AudioSource>().isPlaying);
        RunUntil(() => s.policeCar.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped, 10);
        Assert.True(Vector3.Distance(s.policeCar.transform.position, s.policeCar.HomePoint.transform.position) <= 4);

        s.policeCar.FollowPlayer();
        // The same return home is expected after 2 seconds of chasing.
        Engine.Run(2f);
        s.policeCar.StopFollowPlayer();
        RunUntil(() => s.policeCar.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped, 10);
        Assert.True(Vector3.Distance(s.policeCar.transform.position, s.policeCar.HomePoint.transform.position) <= 4);
    }
}
