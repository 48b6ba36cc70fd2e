// Stand-in for the InControl input plug-in: devices whose control values the host sets (no gamepads here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl {
	public class InputControl {
		public float LowerDeadZone;
		public float Value { get; private set; }
		public bool IsPressed { get; private set; }
		public bool WasPressed { get; private set; }
		public bool WasReleased { get; private set; }
		internal readonly bool isStick;
		float raw;

		public InputControl(bool isStick = false) {
			this.isStick = isStick;
			LowerDeadZone = isStick ? 0.2f : 0f;
		}

		public void SetValue(float value) {
			raw = value;
		}

		// Called once a frame: the value read this frame against the last frame's state.
		internal void Update() {
			bool was = IsPressed;
			Value = Math.Abs(raw) < LowerDeadZone ? 0f : raw;
			IsPressed = isStick ? Value != 0f : Value > 0.5f;
			WasPressed = IsPressed && !was;
			WasReleased = was && !IsPressed;
		}

		public static implicit operator bool(InputControl c) {
			return c.IsPressed;
		}

		public static implicit operator float(InputControl c) {
			return c.Value;
		}
	}

	public class TwoAxisInputControl {
		public readonly InputControl Up = new InputControl(), Down = new InputControl(), Left = new InputControl(), Right = new InputControl();
	}

	public class InputDevice {
		static readonly string[] names = { "Action1", "Action2", "Action3", "Action4", "LeftStickX", "LeftStickY", "DPadUp", "DPadDown",
			"DPadLeft", "DPadRight", "LeftTrigger", "RightTrigger", "LeftBumper", "RightBumper", "Menu" };
		public static readonly InputDevice Null = new InputDevice("None") { IsKnown = false };
		readonly Dictionary<string, InputControl> controls = new Dictionary<string, InputControl>();

		public string Name { get; private set; }
		public string Meta = "";
		public bool IsKnown { get; private set; }
		public readonly TwoAxisInputControl Direction = new TwoAxisInputControl();

		public InputDevice(string name) {
			Name = name;
			IsKnown = true;
			foreach (string n in names) {
				controls[n] = new InputControl(n.StartsWith("LeftStick"));
			}
		}

		public InputControl GetControl(string name) {
			return controls[name];
		}

		public InputControl Action1 => controls["Action1"];
		public InputControl Action2 => controls["Action2"];
		public InputControl Action3 => controls["Action3"];
		public InputControl Action4 => controls["Action4"];
		public InputControl LeftStickX => controls["LeftStickX"];
		public InputControl LeftStickY => controls["LeftStickY"];
		public InputControl DPadUp => controls["DPadUp"];
		public InputControl DPadDown => controls["DPadDown"];
		public InputControl DPadLeft => controls["DPadLeft"];
		public InputControl DPadRight => controls["DPadRight"];
		public InputControl LeftTrigger => controls["LeftTrigger"];
		public InputControl RightTrigger => controls["RightTrigger"];
		public InputControl LeftBumper => controls["LeftBumper"];
		public InputControl RightBumper => controls["RightBumper"];
		public bool MenuWasPressed => controls["Menu"].WasPressed;
		public bool AnyButton => controls.Values.Any(c => !c.isStick && c.WasPressed);

		internal bool HasInput => controls.Values.Any(c => c.IsPressed);

		internal void Update() {
			foreach (InputControl c in controls.Values) {
				c.Update();
			}
			float x = LeftStickX.Value, y = LeftStickY.Value;
			SetAndUpdate(Direction.Up, DPadUp.Value, y);
			SetAndUpdate(Direction.Down, DPadDown.Value, -y);
			SetAndUpdate(Direction.Left, DPadLeft.Value, -x);
			SetAndUpdate(Direction.Right, DPadRight.Value, x);
		}

		static void SetAndUpdate(InputControl c, float dpad, float stick) {
			c.SetValue(Math.Max(dpad, stick));
			c.Update();
		}
	}

	public static class InputManager {
		public static readonly List<InputDevice> Devices = new List<InputDevice>();
		public static InputDevice ActiveDevice { get; private set; } = InputDevice.Null;
		public static event Action<InputDevice> OnDeviceDetached;
		public static event Action<InputDevice> OnActiveDeviceChanged;

		public static void AttachDevice(InputDevice device) {
			// Devices update only through this hook on the stub Engine's FrameStart, added on the
			// first AttachDevice; removing it before adding keeps a single subscription. InControl
			// instead updates every frame from its own manager component.
			Engine.FrameStart -= Update;
			Engine.FrameStart += Update;
			Devices.Add(device);
			if (ActiveDevice == InputDevice.Null) {
				SetActiveDevice(device);
			}
		}

		public static void DetachDevice(InputDevice device) {
			Devices.Remove(device);
			if (OnDeviceDetached != null) {
				OnDeviceDetached(device);
			}
			if (ActiveDevice == device) {
				SetActiveDevice(Devices.Count > 0 ? Devices[0] : InputDevice.Null);
			}
		}

		public static void Reset() {
			Devices.Clear();
			OnDeviceDetached = null;
			OnActiveDeviceChanged = null;
			ActiveDevice = InputDevice.Null;
		}

		static void Update() {
			InputDevice active = ActiveDevice;
			foreach (InputDevice d in Devices) {
				d.Update();
				if (d.HasInput) {
					active = d;
				}
			}
			SetActiveDevice(active);
		}

		static void SetActiveDevice(InputDevice device) {
			if (device != ActiveDevice) {
				ActiveDevice = device;
				if (OnActiveDeviceChanged != null) {
					OnActiveDeviceChanged(device);
				}
			}
		}
	}

	/// <summary>
	/// Empty here, so no on-screen touch controls exist, unlike InControl's TouchManager, which
	/// creates and updates them.
	/// </summary>
	public class TouchManager : MonoBehaviour {}

	[Serializable]
	public class TouchButton {
		public Sprite IdleSprite, BusySprite;
	}

	public class TouchButtonControl : MonoBehaviour {
		public TouchButton button = new TouchButton();
	}
}
