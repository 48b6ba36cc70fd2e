/*
 * Routes controller and touch input to players. On desktop, each frame walks every known InControl
 * device: an unbound device spawns a player on any button press, and a bound device drives its
 * player's jump, shoot or switch, drop-through, menus and movement. On mobile platforms only the
 * active device drives the first player, and the action button sprite shows whether it shoots or
 * switches. Handlers on InControl's static events remove players whose device detaches and, on
 * touch, rebind the first player to a new active device; OnDestroy unregisters both handlers.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;


public class CCInputManager : MonoBehaviour {

	public UIRoot guiRoot;
    public TouchButtonControl leftButton;
    public TouchButtonControl rightButton;
    public TouchButtonControl actionButton;
    public TouchButtonControl jumpButton;

    /// <summary>
    /// The four touch buttons in left, right, action, jump order, filled in Start.
    /// </summary>
    private List<TouchButtonControl> buttons;

    /// <summary>
    /// The player spawned from the device named TouchDevice; IsTouchControlPlayer treats it as
    /// touch-controlled even off mobile.
    /// </summary>
    private CCPlayer touchDevicePlayer;

    /// <summary>
    /// Kept in fields so OnDestroy can unsubscribe the same delegate instances.
    /// </summary>
    private System.Action<InputDevice> removeDetachedPlayer;
    private System.Action<InputDevice> takeActiveDevice;
	
	public void Start() {
        buttons = new List<TouchButtonControl>();
        buttons.Add(this.leftButton);
        buttons.Add(this.rightButton);
        buttons.Add(this.actionButton);
        buttons.Add(this.jumpButton);

        removeDetachedPlayer = detachedDevice =>
        {
            // Iterates a copy because RemovePlayer changes playerList during the loop. Every
            // player bound to the detached device is removed.
            new List<CCPlayer>(CCGameManager.GetInstance().playerList).ForEach(player =>
            {
                if (player.inputDevice == detachedDevice)
                {
                    CCGameManager.GetInstance().RemovePlayer(player);
                }
            });
        };
        InputManager.OnDeviceDetached += removeDetachedPlayer;
	}

    /// <summary>
    /// The static events outlive the scene, so this manager's handlers leave with it.
    /// </summary>
    public void OnDestroy() {
        InputManager.OnDeviceDetached -= removeDetachedPlayer;
        InputManager.OnActiveDeviceChanged -= takeActiveDevice;
    }

    public void Update() {
        HandleInput();
	}

    public void UpdateTouchManager() {
	    GameObject.Find("InControl").GetComponent<TouchManager>().enabled = IsTouchDevice();
        setTouchButtonScale(20);
    }

    /// <summary>
    /// Called from StartMap on a fresh start. On touch platforms it makes each later active-device
    /// change rebind the first player.
    /// </summary>
    public void UpdateActiveDevice() {
        if (IsTouchDevice()) {
            takeActiveDevice = activeDevice =>
            {
                CCGameManager.GetInstance().GetFirstPlayer().inputDevice = activeDevice;
            };
            InputManager.OnActiveDeviceChanged += takeActiveDevice;
        }
    }

    public void setTouchButtonScale(int newScale) {
    }

    public void HandleInput() {
        // Unknown devices are ignored on desktop; each known device either joins as a new player
        // or is routed to its bound player.
        if (!IsTouchDevice()) { // ON DESKTOP AND DEVICES
            foreach (InputDevice inputDevice in InputManager.Devices) {
                // Handling for Standard Controls on Windows, Mac or Linux
                if (inputDevice.IsKnown) {

                    CCPlayer player = FindPlayerForInputDevice(inputDevice);
                    if (player == null) { // Spieler ist noch nicht dabei
                        HandleInputForNotJoinedPlayer(inputDevice);
                    } else { // Spieler ist dabei
                        HandleInputForJoinedPlayer(player, inputDevice);
                    }
                }
            }
        } else {
            InputDevice inputDevice = InputManager.ActiveDevice;
            CCPlayer player = CCGameManager.GetInstance().GetFirstPlayer();
            HandleInputForJoinedPlayer(player, inputDevice);
        }
    }

    public CCPlayer FindPlayerForInputDevice(InputDevice inputDevice) {
        foreach (CCPlayer player in CCGameManager.GetInstance().GetPlayerList()) {
            if (player.inputDevice == inputDevice) {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Any button on an unbound device joins a new player bound to it. The device named TouchDevice
    /// also becomes the touch-control player.
    /// </summary>
    public void HandleInputForNotJoinedPlayer(InputDevice inputDevice) {
        if ( inputDevice.AnyButton ) {
            Debug.Log("NEW INPUT DEVICE: Name{" + inputDevice.Name + "} with Meta {" + inputDevice.Meta + "}");
            CCPlayer ccPlayer = CCGameManager.GetInstance().SpawnPlayer(inputDevice);

            if (inputDevice.Name == "TouchDevice")
            {
                touchDevicePlayer = ccPlayer;
            }
        }
    }

    /// <summary>
    /// Raises both stick dead zones to 0.8, then acts only while the player is ready and spawned
    /// and the game is unpaused. Action3, the right trigger or the right bumper first offers a
    /// switch use, and the player shoots only if no switch accepted it; shooting is released when
    /// none of the three is held.
    /// </summary>
    public void HandleInputForJoinedPlayer(CCPlayer player, InputDevice inputDevice) {
        inputDevice.LeftStickY.LowerDeadZone = 0.8f;
        inputDevice.LeftStickX.LowerDeadZone = 0.8f;

        if (inputDevice == null ||  player == null)
            return;
        if (player.ready && player.spawned && !CCGameManager.GetInstance().paused) {

            if (inputDevice.Action1.WasPressed) {
                player.Jump();
            }

            if (inputDevice.Action1.WasReleased) {
                player.JumpRelease();
            }
            if (inputDevice.Action4.WasPressed)
            {
                CCGuiManager.instance.OpenSkinOverlay();
            }

            if (inputDevice.Action3.IsPressed || inputDevice.RightTrigger.IsPressed || inputDevice.RightBumper.IsPressed) {
                if (!UseSwitch(player)) {
                    player.Shoot();
                }
            } else {
                player.ShootRelease();
            }

		    // Down on the D-pad, or the stick below -0.6, drops the player through one-way
		    // platforms.
		    if ( inputDevice.DPadDown.IsPressed || ((float) inputDevice.LeftStickY)<-0.6f ) {
			    player.PassThroughOneWayPlatform();
		    }

            if ( inputDevice.MenuWasPressed) {
                CCGuiManager.GetInstance().OpenMissionOverlay();
            }


            float moveDir = CalculateXAxisChange(inputDevice);

            player.Move(moveDir);
        }
    }

    /// <summary>
    /// Offers the use to every CCSwitch in the scene through a non-short-circuit OR, so all
    /// switches get the call even after one accepts; returns true if any did.
    /// </summary>
    private bool UseSwitch(CCPlayer player) {
        CCSwitch[] switches = FindObjectsOfType(typeof(CCSwitch)) as CCSwitch[];
        bool hasSwitchedThatPlayer = false;
        foreach (CCSwitch @switch in switches) {
            hasSwitchedThatPlayer |= @switch.PlayerUseSwitch(player);
        }
        return hasSwitchedThatPlayer;
    }

    /// <summary>
    /// Gives a digital direction: a fully pressed D-pad or a stick X beyond ±0.2 yields ±1, and
    /// right is checked before left. For example, a stick X of -0.5 with no D-pad pressed gives -1.
    /// </summary>
    private float CalculateXAxisChange(InputDevice inputDevice) {
        if (inputDevice.DPadRight.Value == 1.0f || (float)inputDevice.LeftStickX > 0.2) {
            return 1.0f;
        }
        if (inputDevice.DPadLeft.Value == 1.0f || (float)inputDevice.LeftStickX < -0.2) {
            return -1.0f;
        }
        return 0.0f;
    }

    /// <summary>
    /// Touch mode is decided by the platform alone, not by which devices are attached.
    /// </summary>
    public bool IsTouchDevice() {
        return Application.isMobilePlatform;
    }

    /// <summary>
    /// Sets the action button sprite to HUD-A for shooting or HUD-B for using a switch, and only
    /// for the touch-controlled player. Other players and other ActionType values leave it
    /// unchanged.
    /// </summary>
    public void setActionType(CCPlayer player, ActionType actionType) {
        if (IsTouchControlPlayer(player))
        {
            switch (actionType)
            {
                case ActionType.SHOOT:
                    actionButton.button.IdleSprite = Resources.Load<Sprite>("HUD-A");
                    actionButton.button.BusySprite = Resources.Load<Sprite>("HUD-A");
                    break;
                case ActionType.SWITCH:
                    actionButton.button.IdleSprite = Resources.Load<Sprite>("HUD-B");
                    actionButton.button.BusySprite = Resources.Load<Sprite>("HUD-B");
                    break;
            }
        }
    }

    /// <summary>
    /// True for the player who joined from TouchDevice or, on mobile, for the first player.
    /// </summary>
    private bool IsTouchControlPlayer(CCPlayer player)
    {
        return player == touchDevicePlayer || (IsTouchDevice() && player == CCGameManager.GetInstance().GetFirstPlayer());
    }
}
