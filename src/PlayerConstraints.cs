// The lock categories of PlayerStatusManager, each with its own dictionary of named locks.
public enum PlayerConstraints { Movement, Transform, Jumping, Control, Camera, Facing, Block }
