namespace InstantVBLogic;

internal sealed partial class BlockHeader
{
    public BlockHeader(BlockType blockType, string indentation) : this(blockType, indentation, null)
    {
    }

    public string Indent => indentation;
}
