/// <summary>
/// What the action button does for a player: shoot, or use the switch the player stands at.
/// </summary>
public enum ActionType {SHOOT, SWITCH};
