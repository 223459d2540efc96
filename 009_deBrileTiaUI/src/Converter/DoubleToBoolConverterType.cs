namespace de.BrileTia.UI.Converter
{
    /// <summary>
    /// How <see cref="DoubleToBoolConverter"/> compares the value with the parameter.
    /// </summary>
    public enum DoubleToBoolConverterType
    {
        Equal,
        GreaterThan,
        EqualOrGreaterThan,
        LessThan,
        EqualOrLessThan
    }
}
