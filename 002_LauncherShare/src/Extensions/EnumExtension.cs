using System;
using System.ComponentModel;
using System.Linq;

namespace Launcher.Share.Extensions;

public static class EnumExtension
{
    /// <summary>
    /// The member's Description, or its name when it has none.
    /// </summary>
    public static string GetEnumDescription(this Enum value)
    {
        var atributo = value.GetType().GetField(value.ToString())?
            .GetCustomAttributes(typeof(DescriptionAttribute), false)
            .Cast<DescriptionAttribute>()
            .FirstOrDefault();
        return atributo?.Description ?? value.ToString();
    }
}
