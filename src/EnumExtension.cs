/*
 * Enum helpers: a bit-flag test done by integer masking, and reflection lookup of a member's
 * Description attribute text.
 */
using System;
using System.Reflection;
using System.ComponentModel;

public static class EnumExtension {
	public static bool HasFlag<T>(this T type, T value) where T : struct {
		// Unboxing to int works only for int or int-backed enum values. The test passes when all
		// bits of value are set, so a zero value always matches.
		return ((int)(object)type & (int)(object)value) == (int)(object)value;
	}
	
	public static string GetDescription(this System.Enum value) {
        var type = value.GetType();
        string name = System.Enum.GetName(type, value);
        if (name != null) {
            FieldInfo field = type.GetField(name);
            if (field != null) {
                DescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (attribute != null) {
                    return attribute.Description;
                }
            }
        }
        // Null for values with no named member, such as combined flags, or for members lacking the
        // attribute.
        return null;
    }
}
