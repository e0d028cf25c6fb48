// Replacement for the Path Creator asset: the PathSpace and EndOfPathInstruction enums.
namespace PathCreation
{
    /// <summary>Space the path lives in; xy and xz flatten the points onto that plane.</summary>
    public enum PathSpace { xyz, xy, xz }

    /// <summary>What a distance past either end does: wrap, ping-pong, or clamp.</summary>
    public enum EndOfPathInstruction { Loop, Reverse, Stop }
}
