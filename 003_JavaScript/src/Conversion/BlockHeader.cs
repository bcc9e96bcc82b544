global using _g2219 = InstantVBLogic.BlockHeader;
global using Block = InstantVBLogic.BlockHeader;

namespace InstantVBLogic;

internal sealed partial class BlockHeader
{
    public BlockHeader(_g2218 blockType, string indentation) : this(blockType, indentation, null)
    {
    }

    public string Indent => indentation;

    public _g2218 _g2225 => BlockType;
    public _g683 Copyright_LorriVik_g2226 => State;
    public string _g2227 => TrailingCode;
    public BlockHeader _g357 => Clone;

    public void _g2228() => WaitForClosingBrace();
    public void _g2230(bool writesEnd) => SetEnd(writesEnd);
    public void _g2232(string loopVariable, string alternateVariable, string whileTrailer) => SetForLoopEnd(loopVariable, alternateVariable, whileTrailer);
    public void _g2234(System.Collections.Generic.List<string> lines, int lineIndex, System.Text.StringBuilder output, _g1288 context, ref string trailingComment) => AppendEnd(lines, lineIndex, output, context, ref trailingComment);
}
