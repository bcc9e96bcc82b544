/*
 * Keeps a stack of counters, one for each nested select-case level. Push opens a level at zero,
 * pop closes it, and increment or decrement change only the innermost counter. On an empty stack,
 * pop and increment do nothing, decrement returns false and the count reads -1.
 */
using System.Collections.Generic;

sealed class SelectCaseStacks
{
    private sealed class SelectCaseEntry
    {
        /// <summary>
        /// Being a class field lets Peek() return a reference that is updated in place.
        /// </summary>
        public int TransitionCount;
    }

    private readonly Stack<SelectCaseEntry> selectCaseTransitionCountStack = new Stack<SelectCaseEntry>();

    public void PushSelectCaseTransitionCount()
    {
        selectCaseTransitionCountStack.Push(new SelectCaseEntry());
    }

    public void PopSelectCaseTransitionCount()
    {
        if (selectCaseTransitionCountStack.Count > 0)
        {
            selectCaseTransitionCountStack.Pop();
        }
    }

    public void IncrementSelectCaseTransitionCount()
    {
        if (selectCaseTransitionCountStack.Count > 0)
        {
            selectCaseTransitionCountStack.Peek().TransitionCount++;
        }
    }

    public bool DecrementSelectCaseTransitionCount()
    {
        if (selectCaseTransitionCountStack.Count > 0)
        {
            selectCaseTransitionCountStack.Peek().TransitionCount--;
            // The count is not clamped, so it can go below zero.
            return true;
        }

        return false;
    }

    public bool HasSelectCaseEntries
    {
        get
        {
            return selectCaseTransitionCountStack.Count > 0;
        }
    }

    public int SelectCaseTransitionCount
    {
        get
        {
            if (selectCaseTransitionCountStack.Count <= 0)
            {
                // -1 means no level is open, which keeps it apart from a zero count on an open
                // level.
                return -1;
            }

            return selectCaseTransitionCountStack.Peek().TransitionCount;
        }
    }
}
