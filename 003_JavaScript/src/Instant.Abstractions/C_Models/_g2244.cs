using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace InstantVBLogic;

internal sealed partial class BlockHeader
{
	private bool writesEndLine = false;
	private _g1288 preprocessorContext = null;

	public _g2218 BlockType {get; private set;}
	public _g683 State {get; private set;}

	private readonly string indentation = "";
	private string customEndText = "";
	private string endLine = "";
	public string TrailingCode { get; private set; } = "";

	public BlockHeader(_g2218 blockType, string indentation, _g1288 context)
	{
	    BlockType = blockType;
	    State = _g683.HeaderState;
	    this.indentation = indentation;
	    if (context is not null)
	    {
	        if (blockType == _g2218.IfBlock || blockType == _g2218.ElseIfBlock)
	        {
	            preprocessorContext = context._g357;
	        }
	    }
	}

	public BlockHeader(_g2218 blockType, _g683 state, string indentation)
	{
		BlockType = blockType;
		State = state;
		this.indentation = indentation;
	}

	public void WaitForClosingBrace()
	{
		State = _g683.WaitingForClosingBrace;
	}

	public void ConvertElseIfToElse()
	{
		if (BlockType == _g2218.ElseIfBlock)
		    BlockType = _g2218.ElseBlock;
	}

	public BlockHeader Clone
	{
		get
		{
		    var c = (BlockHeader)MemberwiseClone();

		    if (preprocessorContext is not null)
		        c.preprocessorContext = preprocessorContext._g357;

		    return c;
		}
	}

	public void SetEnd(bool writesEnd)
	{
		writesEndLine = writesEnd;

		if (writesEndLine)
		{
		    string c = "";
		    if (customEndText.Length > 0)
		        c = customEndText;
		    else
		        c = GetEndKeyword(BlockType);

		    if (c.Length > 0)
		        endLine = indentation + c;
		    else
		        endLine = "";
		}
		else
		    endLine = "";
	}

	private static string GetEndKeyword(_g2218 blockType)
	{
		switch (blockType)
		{
	        case _g2218.IfBlock:
	        case _g2218.ElseIfBlock:
	        case _g2218.ElseBlock:
	            return VBKeywords.EndIf;
	        case _g2218.SwitchBlock:
	            return VBKeywords.EndSelect;
	        case _g2218.ForBlock:
	        case _g2218.ForEachBlock:
	            return VBKeywords.Next;
	        case _g2218.WhileBlock:
	            return VBKeywords.Loop;
	        case _g2218.SubBlock:
	            return VBKeywords.EndSub;
	        case _g2218.FunctionBlock:
	            return VBKeywords.EndFunction;
	        case _g2218.PropertyBlock:
	            return VBKeywords.EndProperty;
	        case _g2218.OperatorBlock:
	            return VBKeywords.EndOperator;
	        case _g2218.GetBlock:
	            return VBKeywords.EndGet;
	        case _g2218.SetBlock:
	            return VBKeywords.EndSet;
	        case _g2218.CustomEventBlock:
	            return VBKeywords.EndEvent;
	        case _g2218.EventAddHandlerBlock:
	            return VBKeywords.End + " " + VBKeywords.AddHandler;
	        case _g2218.EventRemoveHandlerBlock:
	            return VBKeywords.End + " " + VBKeywords.RemoveHandler;
	        case _g2218.TryBlock:
	        case _g2218.CatchBlock:
	        case _g2218.FinallyBlock:
	            return VBKeywords.EndTry;
	        case _g2218.NamespaceBlock:
	            return VBKeywords.EndNamespace;
	        case _g2218.ClassBlock:
	            return VBKeywords.EndClass;
	        case _g2218.ModuleBlock:
	            return VBKeywords.EndModule;
	        case _g2218.StructBlock:
	            return VBKeywords.EndStructure;
	        case _g2218.EnumBlock:
	            return VBKeywords.EndEnum;
	        case _g2218.InterfaceBlock:
	            return VBKeywords.EndInterface;
	        case _g2218.FunctionLambdaBlock:
	            return VBKeywords.EndFunction;
	        case _g2218.SubLambdaBlock:
	            return VBKeywords.EndSub;
	        case _g2218.LockBlock:
	            return VBKeywords.EndSyncLock;
	        case _g2218.UsingBlock:
	            return VBKeywords.EndUsing;
	        default:
	            return "";
		}
	}

	public void SetForLoopEnd(string loopVariable, string alternateVariable, string whileTrailer)
	{
		if (BlockType == _g2218.WhileBlock)
		{
		    TrailingCode = whileTrailer;
		    return;
		}

		if (Options.CSharpConversionOptions.IncludeNextTags)
		{
		    if (loopVariable.Length > 0)
		        customEndText = VBKeywords.Next + " " + loopVariable;
		    else
		        customEndText = VBKeywords.Next + " " + alternateVariable;
		}
		else
		    customEndText = VBKeywords.Next;
	}

	public void SetForEachEnd(string loopVariable, string alternateVariable)
	{
		if (Options.CSharpConversionOptions.IncludeNextTags)
		{
		    if (loopVariable.Length > 0)
		        customEndText = VBKeywords.Next + " " + loopVariable;
		    else
		        customEndText = VBKeywords.Next + " " + alternateVariable;
		}
		else
		    customEndText = VBKeywords.Next;
	}

	public void AppendEnd(List<string> lines, int lineIndex, StringBuilder output, _g1288 context, ref string trailingComment)
	{
		if (endLine.Trim() == "End If")
		{
		    int popIndex;
		    if (HasEndIfDirectiveAfter(lines, lineIndex, out popIndex))
		    {
		        output.Append("\r\n" + lines[popIndex]);
		        if (lines[popIndex].Trim() == "#End If")
		        {
		            context._g1299(lines[popIndex].Trim());
		            preprocessorContext = null;
		        }
		        lines[popIndex] = "ignore";
		    }
		}
		
		if (TrailingCode.Length > 0)
		    output.Append(TrailingCode);

		if (writesEndLine && endLine.Length > 0)
		{
		    if (Options.CSharpConversionOptions.UseGenerousLineSpacing)
		        output.Append("\r\n");
		    var end = context is not null
					&& preprocessorContext is not null
		            && endLine.TrimStart() == "End If"
		            && preprocessorContext._g1298.Length > 0
		            && context._g1298 != preprocessorContext._g1298;
		    if (end)
		        output.Append("\r\n" + "#If " + preprocessorContext._g1298 + " Then");
		    output.Append("\r\n" + endLine);
		    if (end)
		        output.Append("\r\n" + "#End If");
		}

		if (trailingComment.Length > 0)
		{
		    output.Append(" " + Comments.VBCommentToken + trailingComment);
		    trailingComment = "";
		}
	}

	private static bool HasEndIfDirectiveAfter(List<string> lines, int lineIndex, out int nextLineIndex)
	{
		nextLineIndex = Copyright_LorriVik_g1536.NextNonBlankLine(lines, lineIndex + 1);
		if (nextLineIndex > -1)
		{
			if (CodeText.StartsWithAtIndex(lines[nextLineIndex], 0, "#End If", true, true))
			{
				int m = FindOpeningBraceLine(lines, lineIndex);
				if (m > -1)
				{
					int previousCodeLineIndex = Copyright_LorriVik_g1536.PreviousCodeLine(lines, m - 1);
					if (previousCodeLineIndex > -1)
					{
						string previousCodeLine = lines[previousCodeLineIndex];
						if (CodeText.StartsWithAtIndex(previousCodeLine, 0, CSharpKeywords.Else, true, false))
						{
							int codeLineIndex = Copyright_LorriVik_g1536.PreviousCodeLine(lines, previousCodeLineIndex - 1);
							if (codeLineIndex > -1)
							{
								if (CodeText.StartsWithAtIndex(lines[codeLineIndex], 0, "#If", true, true)
									|| CodeText.StartsWithAtIndex(lines[codeLineIndex], 0, "#Else", true, true))
								{
									return true;
								}
							}
						}
					}
				}
			}
		}

		return false;
	}

	private static int FindOpeningBraceLine(IReadOnlyList<string> lines, int lineIndex)
	{
		// look backwards to find the opening brace
		int i = lineIndex - 1;
		bool found = false;
		int n = 1;
		for (; i > -1; i--)
		{
			if (AppCore.CancelRequested)
				return -1;
			if (lines[i].IndexOf('{') > -1 && CodeText.StartsWithAtIndex(lines[i], 0, '{', true))
				n--;
			else if (lines[i].IndexOf('}') > -1 && CodeText.StartsWithAtIndex(lines[i], 0, '}', true))
				n++;
			if (n == 0)
			{
				found = true;
				break;
			}
		}
		if (found)
		    return i;

		return -1;
	}
}
