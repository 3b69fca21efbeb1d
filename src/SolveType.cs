// The kind of solution a puzzle item and its SolutionObject share; nothing reads it yet.
public enum SolveType { Default }
