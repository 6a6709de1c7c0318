namespace CommonTypesParms
{
    /// <summary>
    /// A timer kept by the image processing classes for profiling.
    /// </summary>
    public class TestTimer
    {
    }
}
