// Replacement for the Path Creator asset: the PathSpace and EndOfPathInstruction enums.
namespace PathCreation
{
    /// <summary>Space the path lives in; xyz keeps the points as given.</summary>
    public enum PathSpace { xyz }

    /// <summary>What a distance past either end does: wrap, ping-pong, or clamp.</summary>
    public enum EndOfPathInstruction { Loop, Reverse, Stop }
}
