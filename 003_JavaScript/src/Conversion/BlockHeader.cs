using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace InstantVBLogic;

internal sealed partial class BlockHeader
{
	private bool writesEndLine = false;
	private PreprocessorContext preprocessorContext = null;

	public BlockType BlockType {get; private set;}
	public BlockState State {get; private set;}

	private readonly string indentation = "";
	private string customEndText = "";
	private string endLine = "";
	public string TrailingCode { get; private set; } = "";

	public BlockHeader(BlockType blockType, string indentation, PreprocessorContext context)
	{
	    BlockType = blockType;
	    State = BlockState.HeaderState;
	    this.indentation = indentation;
	    if (context is not null)
	    {
	        if (blockType == BlockType.IfBlock || blockType == BlockType.ElseIfBlock)
	        {
	            preprocessorContext = context.Clone;
	        }
	    }
	}

	public BlockHeader(BlockType blockType, BlockState state, string indentation)
	{
		BlockType = blockType;
		State = state;
		this.indentation = indentation;
	}

	public void WaitForClosingBrace()
	{
		State = BlockState.WaitingForClosingBrace;
	}

	public void ConvertElseIfToElse()
	{
		if (BlockType == BlockType.ElseIfBlock)
		    BlockType = BlockType.ElseBlock;
	}

	public BlockHeader Clone
	{
		get
		{
		    var c = (BlockHeader)MemberwiseClone();

		    if (preprocessorContext is not null)
		        c.preprocessorContext = preprocessorContext.Clone;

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

	private static string GetEndKeyword(BlockType blockType)
	{
		switch (blockType)
		{
	        case BlockType.IfBlock:
	        case BlockType.ElseIfBlock:
	        case BlockType.ElseBlock:
	            return VBKeywords.EndIf;
	        case BlockType.SwitchBlock:
	            return VBKeywords.EndSelect;
	        case BlockType.ForBlock:
	        case BlockType.ForEachBlock:
	            return VBKeywords.Next;
	        case BlockType.WhileBlock:
	            return VBKeywords.Loop;
	        case BlockType.SubBlock:
	            return VBKeywords.EndSub;
	        case BlockType.FunctionBlock:
	            return VBKeywords.EndFunction;
	        case BlockType.PropertyBlock:
	            return VBKeywords.EndProperty;
	        case BlockType.OperatorBlock:
	            return VBKeywords.EndOperator;
	        case BlockType.GetBlock:
	            return VBKeywords.EndGet;
	        case BlockType.SetBlock:
	            return VBKeywords.EndSet;
	        case BlockType.CustomEventBlock:
	            return VBKeywords.EndEvent;
	        case BlockType.EventAddHandlerBlock:
	            return VBKeywords.End + " " + VBKeywords.AddHandler;
	        case BlockType.EventRemoveHandlerBlock:
	            return VBKeywords.End + " " + VBKeywords.RemoveHandler;
	        case BlockType.TryBlock:
	        case BlockType.CatchBlock:
	        case BlockType.FinallyBlock:
	            return VBKeywords.EndTry;
	        case BlockType.NamespaceBlock:
	            return VBKeywords.EndNamespace;
	        case BlockType.ClassBlock:
	            return VBKeywords.EndClass;
	        case BlockType.ModuleBlock:
	            return VBKeywords.EndModule;
	        case BlockType.StructBlock:
	            return VBKeywords.EndStructure;
	        case BlockType.EnumBlock:
	            return VBKeywords.EndEnum;
	        case BlockType.InterfaceBlock:
	            return VBKeywords.EndInterface;
	        case BlockType.FunctionLambdaBlock:
	            return VBKeywords.EndFunction;
	        case BlockType.SubLambdaBlock:
	            return VBKeywords.EndSub;
	        case BlockType.LockBlock:
	            return VBKeywords.EndSyncLock;
	        case BlockType.UsingBlock:
	            return VBKeywords.EndUsing;
	        default:
	            return "";
		}
	}

	public void SetForLoopEnd(string loopVariable, string alternateVariable, string whileTrailer)
	{
		if (BlockType == BlockType.WhileBlock)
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

	public void AppendEnd(List<string> lines, int lineIndex, StringBuilder output, PreprocessorContext context, ref string trailingComment)
	{
		if (endLine.Trim() == "End If")
		{
		    int popIndex;
		    if (HasEndIfDirectiveAfter(lines, lineIndex, out popIndex))
		    {
		        output.Append("\r\n" + lines[popIndex]);
		        if (lines[popIndex].Trim() == "#End If")
		        {
		            context.HandleDirective(lines[popIndex].Trim());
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
		            && preprocessorContext.CurrentCondition.Length > 0
		            && context.CurrentCondition != preprocessorContext.CurrentCondition;
		    if (end)
		        output.Append("\r\n" + "#If " + preprocessorContext.CurrentCondition + " Then");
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
		nextLineIndex = CodeParser.NextNonBlankLine(lines, lineIndex + 1);
		if (nextLineIndex > -1)
		{
			if (CodeText.StartsWithAtIndex(lines[nextLineIndex], 0, "#End If", true, true))
			{
				int m = FindOpeningBraceLine(lines, lineIndex);
				if (m > -1)
				{
					int previousCodeLineIndex = CodeParser.PreviousCodeLine(lines, m - 1);
					if (previousCodeLineIndex > -1)
					{
						string previousCodeLine = lines[previousCodeLineIndex];
						if (CodeText.StartsWithAtIndex(previousCodeLine, 0, CSharpKeywords.Else, true, false))
						{
							int codeLineIndex = CodeParser.PreviousCodeLine(lines, previousCodeLineIndex - 1);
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
