// The side Raphael faces; Left flips his skeleton.
public enum RaphFacing { Left, Right }
