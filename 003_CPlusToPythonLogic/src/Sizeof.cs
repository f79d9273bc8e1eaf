/*
 * Two get-only holders: ArraySizeSubstring pairs a conversion location with an array size text,
 * and SizeofData pairs sizeof parameter texts with a multiplier flag.
 */
using System.Collections.Generic;

internal sealed class ArraySizeSubstring
{
    public int ConversionLocation { get; }
    public string ArraySize { get; }

    public ArraySizeSubstring(int conversionLocation, string arraySize)
    {
        ConversionLocation = conversionLocation;
        ArraySize = arraySize;
    }
}

internal sealed class SizeofData
{
    public List<string> TargetSizeofParameters { get; }
    public bool FirstParameterIsNArraySizeMultiplier { get; }

    public SizeofData(List<string> targetSizeofParameters, bool firstParameterIsNArraySizeMultiplier)
    {
        // Stores the caller's list reference, so later changes to that list show through this
        // property.
        TargetSizeofParameters = targetSizeofParameters;
        FirstParameterIsNArraySizeMultiplier = firstParameterIsNArraySizeMultiplier;
    }
}
