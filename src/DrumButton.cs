// The button a drum prompt asks for.
public enum DrumButton { AButton, BButton, XButton, YButton }
