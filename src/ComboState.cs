// How far the player is into the three-hit combo.
public enum ComboState { NoHits, OneHit, TwoHits, Finished }
