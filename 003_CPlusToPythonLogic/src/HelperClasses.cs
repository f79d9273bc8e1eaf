internal static class HelperClasses
{
    public static string RefObjectClassName
    {
        get
        {
            return "RefObject";
        }
    }
    public static string RefArgValueFieldName
    {
        get
        {
            return "arg_value";
        }
    }
    /// <summary>
    /// The generated class's constructor stores ref_arg in the field named by RefArgValueFieldName,
    /// so that name is the attribute through which the wrapped value is read and written.
    /// </summary>
    public static string RefObjectText
    {
        get
        {
            return "# ----------------------------------------------------------------------------------------\r# Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore._currentProductEnum) + " Example Code Tools Inc.\r# This class can be used by anyone provided that the copyright notice remains intact.\r#\r# This class is used to replicate the ability to pass arguments by reference in Python.\r# ----------------------------------------------------------------------------------------\rclass " + RefObjectClassName + ":\r    def __init__(self, ref_arg):\r        self." + RefArgValueFieldName + " = ref_arg";
        }
    }

    public static string ArrayHelperClassName
    {
        get
        {
            return "Arrays";
        }
    }
    public static string ArrayDeleteMethodName
    {
        get
        {
            return "delete_array";
        }
    }
    /// <summary>
    /// The generated static method calls close() on every element of the array that is not None.
    /// </summary>
    public static string ArrayHelperClassText
    {
        get
        {
            return "# ----------------------------------------------------------------------------------------\r# Copyright © " + CopyrightInfo.CopyrightYearRange(AppCore._currentProductEnum) + " Example Code Tools Inc.\r# This class can be used by anyone provided that the copyright notice remains intact.\r#\r# This class provides the ability to delete array elements.\r# ----------------------------------------------------------------------------------------\rclass " + ArrayHelperClassName + ":\r    @staticmethod\r    def " + ArrayDeleteMethodName + "(array):\r        for element in array:\r            if element is not None:\r                element.close()";
        }
    }
}
