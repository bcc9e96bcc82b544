using Xunit;
using static UiDriver;

// The built-in samples are the converter's own statement of what it does: each source converts to its target.
public class SampleTests
{
    [Theory]
    [InlineData(Sample.ConditionalOperator)]
    [InlineData(Sample.WhileLoops)]
    [InlineData(Sample.TryCatchFinally)]
    [InlineData(Sample.ForLoops)]
    [InlineData(Sample.Switch)]
    [InlineData(Sample.StringLiterals)]
    [InlineData(Sample.Properties)]
    [InlineData(Sample.Inheritance)]
    [InlineData(Sample.LambdasSample)]
    [InlineData(Sample.ObjectAndCollectionInitializers)]
    [InlineData(Sample.Linq)]
    [InlineData(Sample.GenericClasses)]
    [InlineData(Sample.GenericMethods)]
    [InlineData(Sample.OperatorOverloading)]
    [InlineData(Sample.EventsAndDelegates)]
    [InlineData(Sample.UnmanagedDLLAccess)]
    [InlineData(Sample.LogicalExpressions)]
    [InlineData(Sample.AttributesSample)]
    [InlineData(Sample.Interfaces)]
    [InlineData(Sample.Arrays)]
    public void SampleConvertsToItsTarget(Sample sample)
    {
        Samples.GetSourceAndTarget(sample, out string source, out string target);

        Assert.Equal(Lines(target), Converted(source));
    }
}
