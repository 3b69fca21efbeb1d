// The clips BasiliskAnimationController.ChangeBasAnimation can play.
public enum BasAnimations { EmergeHigh, RetreatHigh, RetreatLow, IdleLow, IdleHigh, FlapStart, FlapLoop, FlapEnd, RoarHigh, ChompLow, FlinchLow, Headbump }
