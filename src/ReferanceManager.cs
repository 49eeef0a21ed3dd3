/*
 * Holds one scene-wide set of inspector-assigned references, reached through the Singleton
 * Instance. Other scripts use it to reach shared UI panels, cameras, the player, police objects,
 * sounds and button sprites without their own lookups.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RPGCharacterAnims.Lookups;
using RootMotion.FinalIK;

public class ReferanceManager : Singleton<ReferanceManager>
{
    /// <summary>
    /// Used by PlaceItemInCar and StealableItem for all bag, trunk and shown-item operations.
    /// </summary>
    public StealManager stealManager;
    public LevelManager levelManager;
    [Space]
    public GameObject playerCharactorModel;
    public GameObject ui;
    public GameObject WeaponCamera;
    public GameObject crossHair;
    public GameObject CarDoor;
    [Space]
    public GameObject PickUpBtn;

    public GameObject showableItemHand;
    public GameObject parentOfShowableItem;
    /// <summary>
    /// The object PoliceMan chases and at whose position the arrest is staged.
    /// </summary>
    public GameObject FPSplayer;
    public GameObject playerWeapon;
    public GameObject inventoryButton;
    public GameObject inventoryButtonLayout;
    public GameObject inventoryPanel;
    public GameObject inventoryButtonParent;
    public GameObject mniMap;
    public GameObject doorOpenBtn;
    public GameObject playerArms;
    public GameObject playerCamera;
    public GameObject CarDikiTrunkForPaceItem;
    public GameObject objectInfoText;
    public GameObject moneyText;
    /// <summary>
    /// Hidden by PoliceMan when the player is arrested.
    /// </summary>
    public GameObject playerControles;
    public GameObject mainCanvas;

    public GameObject infoPanelCamera;
    public GameObject minimapParent;
    public GameObject InfoObjectParent;

    public GameObject InfoPanel;

    public GameObject dropShownItemBtn;
    public GameObject playerWeaponsParent;

    public GameObject StoragePannel;
    public GameObject StoragebagbtnParent;
    public GameObject StorageBoxbtnParent;
    public GameObject StorageBtnLayout;
    public GameObject storageBagFill;
    public GameObject storageBoxFill;

    public GameObject Homelight;

    public GameObject ThirdPersonViewCam;




    public GameObject CarOutButton;

    public GameObject openLock;

    public GameObject Blood;
    public GameObject PoliceCar;
    public GameObject gameOverPannel;
    public GameObject InstructionPannel;

    /// <summary>
    /// Moved by PlayerInHouse to the entered house's policeCarPos.
    /// </summary>
    public GameObject policeCarDestination;

    public GameObject policeMan;
    public GameObject TheifForCarHit;
    public GameObject TheifInCar;

    /// <summary>
    /// Kept inactive until an arrest, when it is placed at the player's position and shown.
    /// </summary>
    public GameObject TheifForPoliceMan;
    public Camera camForPoliceMna;
    public Camera camCarHit;

    public GameObject progressContent;
    public GameObject progressItemLayout;
    public GameObject progressPanel;
    public GameObject progressBarFill;

    /// <summary>
    /// Turned toward the thief on arrest, then held at a fixed local Y rotation while the officer's
    /// animator is off.
    /// </summary>
    public GameObject Spine2;
    public GameObject rateUs;
    [Header("Sounds")]
    public AudioSource policeSound;
    /// <summary>
    /// Played once when the arrest begins.
    /// </summary>
    public AudioSource policeFeezeSound;



    [Header("Sprites")]
    public Sprite dropInTrunk;
    public Sprite openTrunk;
    public Sprite openDoor;
    public Sprite openCarDoor;
    public Sprite sitInCar;

    public Sprite openStorage;
    public Sprite GrabItems;




}
