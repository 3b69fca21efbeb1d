// The side Paige faces; Left flips her skeleton.
public enum PaigeFacing { Left, Right }
