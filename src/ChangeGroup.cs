// The groups MaterialChangeManager swaps materials for.
public enum ChangeGroup { A, B }
