// The clips PlayerAnimationLogic.ChangePlayerAnimation can play on Paige.
public enum PaigeAnimation { Idle, IdleLong, InteractStart, InteractIdle, InteractEnd, Run, Jump, Transform, DrumBeat, DrumRun, DrumStart, Shocked, Point, YellStart, YellIdle, YellEnd }
