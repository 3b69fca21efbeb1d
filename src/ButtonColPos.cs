// Which of a drum prompt's colliders is inside which target zone.
public enum ButtonColPos { OuterInOuter, OuterInInner, OuterInTrue, TrueInOuter, TrueInInner, TrueInTrue, TruePastTrue }
