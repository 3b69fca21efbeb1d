// The icons the player's status icon can show.
public enum IconStates { interact, useDoor }
