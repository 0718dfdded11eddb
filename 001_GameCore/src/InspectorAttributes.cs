/*
 * Inspector-only field attributes: ShowIf shows a field while the named field has the given value,
 * ConstStringPicker offers the const strings of a class as the field's choices, NodeEnum draws an
 * enum as a node choice. They change nothing at run time.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ShowIfAttribute : PropertyAttribute
{
    public ShowIfAttribute(string fieldName, bool value)
    {
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class ConstStringPickerAttribute : PropertyAttribute
{
    public ConstStringPickerAttribute(Type constants, bool allowCustom = false, bool allowEmpty = false)
    {
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class NodeEnumAttribute : PropertyAttribute
{
}
